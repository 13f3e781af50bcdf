namespace CheckDbUpdate
{
	partial class FormFileSize
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckDbUpdate.FormFileSize));
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("123.45MB Total Size", 2, 2);
			this.imageListFiles = new System.Windows.Forms.ImageList(this.components);
			this.buttonOK = new System.Windows.Forms.Button();
			this.treeViewFileSize = new System.Windows.Forms.TreeView();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelProgressBar = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// imageListFiles
			// 
			this.imageListFiles.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFiles.ImageStream")));
			this.imageListFiles.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListFiles.Images.SetKeyName(0, "database.ico");
			this.imageListFiles.Images.SetKeyName(1, "file.ico");
			this.imageListFiles.Images.SetKeyName(2, "folder.ico");
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonOK.Location = new System.Drawing.Point(356, 229);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(74, 25);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "[OK]";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// treeViewFileSize
			// 
			this.treeViewFileSize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.treeViewFileSize.HotTracking = true;
			this.treeViewFileSize.ImageIndex = 0;
			this.treeViewFileSize.ImageList = this.imageListFiles;
			this.treeViewFileSize.Location = new System.Drawing.Point(12, 12);
			this.treeViewFileSize.Name = "treeViewFileSize";
			treeNode1.ImageIndex = 2;
			treeNode1.Name = "File1.dll";
			treeNode1.SelectedImageIndex = 2;
			treeNode1.Text = "123.45MB Total Size";
			treeNode1.ToolTipText = "c:\\xx\\yy\\zz\\File1.dll";
			this.treeViewFileSize.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
			this.treeViewFileSize.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.treeViewFileSize.SelectedImageIndex = 0;
			this.treeViewFileSize.ShowNodeToolTips = true;
			this.treeViewFileSize.Size = new System.Drawing.Size(418, 186);
			this.treeViewFileSize.TabIndex = 0;
			this.treeViewFileSize.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Tree_NodeMouseClicked);
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(12, 204);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(195, 13);
			this.progressBar.Step = 0;
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 1;
			this.progressBar.Value = 33;
			// 
			// labelProgressBar
			// 
			this.labelProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelProgressBar.AutoSize = true;
			this.labelProgressBar.Location = new System.Drawing.Point(213, 204);
			this.labelProgressBar.Name = "labelProgressBar";
			this.labelProgressBar.Size = new System.Drawing.Size(28, 13);
			this.labelProgressBar.TabIndex = 4;
			this.labelProgressBar.Text = "Text";
			// 
			// FormFileSize
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(442, 266);
			this.Controls.Add(this.labelProgressBar);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.treeViewFileSize);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(450, 300);
			this.Name = "FormFileSize";
			this.Padding = new System.Windows.Forms.Padding(9);
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingDlg);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        #endregion

        private System.Windows.Forms.ImageList imageListFiles;
        public System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.TreeView treeViewFileSize;
        public System.Windows.Forms.ProgressBar progressBar;
        public System.Windows.Forms.Label labelProgressBar;



	}
}
