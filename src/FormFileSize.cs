/*
 * A resizable dialog that shows file sizes in a tree. Closing it only hides it, so the same
 * instance can be shown again, and clicking a node whose tooltip holds an existing file path opens
 * that file's folder.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace CheckDbUpdate {
    public partial class FormFileSize : Form {
        public FormFileSize() {
            InitializeComponent();
            // Expands the top node so that its children are visible when the dialog first appears.
            if (this.treeViewFileSize.Nodes.Count > 0) {
                this.treeViewFileSize.Nodes[0].Expand();
            }
        }

        private void FormClosingDlg(object sender, FormClosingEventArgs e) {
            e.Cancel = true;
            this.Hide();
        }

        private void buttonOK_Click(object sender, EventArgs e) {
            this.Hide();
        }

        private void Tree_NodeMouseClicked(object sender, TreeNodeMouseClickEventArgs e) {
            if (e == null) {
                return;
            }
            if (e.Node == null) {
                return;
            }
            if (string.IsNullOrEmpty(e.Node.ToolTipText)) {
                return;
            }
            // FileInfo.Exists is false for a directory, so only nodes whose tooltip names an
            // existing file react to a click.
            FileInfo fi = new FileInfo(e.Node.ToolTipText);
            if (!fi.Exists) {
                return;
            }

            ProcessStartInfo Info = new ProcessStartInfo(fi.Directory.FullName);
            Info.UseShellExecute = true;
            Process.Start(Info);
        }
        
    }
}
