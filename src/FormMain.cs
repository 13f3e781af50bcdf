/*
 * Runs a pre-update check in a dialog. When the form is shown, a background worker checks for
 * administrator rights, locates two installed MSI components and connects to the local SQL Server.
 * For a Personal or Express engine, it adds the IpPbx database's used space to the size of
 * selected data and user files under the install directory. Each step is reported through an
 * RtfLineWriter, whose output WriteRtfBox marshals onto the UI thread. The verdict is left in
 * returnVal for callers to read through Return after the dialog closes, and a size breakdown is
 * built into a separate FormFileSize dialog that a link in the log opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace CheckDbUpdate
{
    using State = RtfLineWriter.LineState;

    public class FormMain : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button buttonOkDlg;
        private Button buttonCancelDlg;
        private RichTextBox richTextBox;
        private BackgroundWorker backgroundWorkerMain;
        private Label labelHeader;
        private Button buttonRefresh;
        /// <summary>
        /// Created in the constructor and filled by the worker through Invoke. The result link
        /// shows it non-modally, and this form's Dispose disposes it because it is not part of
        /// components.
        /// </summary>
        private FormFileSize formFileSize;
        /// <summary>
        /// Used from both the UI thread (constructor, Invoke delegate) and the worker thread to
        /// fetch localized strings and format KB sizes.
        /// </summary>
        private MultiLanguageResourceManager resMgr;

        /// <summary>
        /// Stays Abort unless the worker or Refresh sets another value. After Cancel it is Abort,
        /// whatever the worker still sets.
        /// </summary>
        private ReturnEnum returnVal = ReturnEnum.Abort;
        public ReturnEnum Return { get { return backgroundWorkerMain.CancellationPending ? ReturnEnum.Abort : returnVal; } }

        /// <summary>
        /// The language and oemName go only to the resource manager, which supplies every visible
        /// caption here and in the size dialog. Clearing the rich text box removes the designer
        /// placeholder before the worker's first write.
        /// </summary>
        public FormMain(string language, string oemName)
        {
            InitializeComponent();

            // MultiLanguage
            resMgr = new MultiLanguageResourceManager(language, oemName);
            this.Text         = resMgr.GetString("DialogTitle");
            buttonOkDlg.Text      = resMgr.GetString("ButtonOK");
            buttonCancelDlg.Text  = resMgr.GetString("ButtonCancel");
            labelHeader.Text      = resMgr.GetString("Header");
            buttonRefresh.Text    = resMgr.GetString("ButtonRefresh");
            formFileSize = new FormFileSize();
            formFileSize.Text                 = resMgr.GetString("DialogTitleFileSize");
            formFileSize.buttonOK.Text        = resMgr.GetString("ButtonOK");

            richTextBox.Clear();
        }



        /// <summary>
        /// Buttons are locked before the worker starts, so OK and Refresh cannot be pressed until a
        /// result exists; only Cancel stays usable meanwhile.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            EnableButtons(false);
            backgroundWorkerMain.RunWorkerAsync();
        }

        /// <summary>
        /// Re-enables OK and Refresh on every completion path, including each early return in
        /// DoWork, because every one of them simply ends the handler.
        /// </summary>
        private void BackgroundWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            EnableButtons(true);
        }

        private void BackgroundWorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Both thresholds stay null unless the engine edition switch below sets them; every
            // edition without limits returns before they are read.
            long? minSize = null;
            long? maxSize = null;
            // WriteRtfBox replaces the rich text box's entire Rtf with each string the writer
            // hands it.
            RtfLineWriter rtf = new RtfLineWriter(WriteRtfBox);

            // Administrator-Rechte prüfen
            if (!(new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator)))
            {
                // Returns before any SQL or file access; the dialog then offers only the error and
                // the re-enabled buttons.
                rtf.Write(resMgr.GetString("ErrorAdmin"), State.Error);
                returnVal = ReturnEnum.NoAdminRights;
                return;
            }

            // BRIDEMEX-Verzeichnis
            DirectoryInfo bridemexConfigDir;
            try
            {
                // This component must be installed locally for the check to continue; its
                // directory serves only as a precondition here.
                bridemexConfigDir = GetMsiComponentDirectory("{00000012-4C00-11D3-80BC-00105A653379}");
                if (bridemexConfigDir == null) throw new Win32Exception(1605); // Component is not registered
            }
            catch (Exception exc)
            {
                rtf.Write(RtfLineWriter.Escape(exc.Message), State.Error);
                returnVal = ReturnEnum.Error;
                return;
            }

            // Declared outside the SQL block because the final total and the size tree both use
            // the database's used space after that block ends.
            long bridemexDbSizeKb = 0;

            // SQL-Server ermitteln
            try
            {
                const string commonServerName1 = "Data Source=(local);Integrated Security=SSPI;";
                const string commonServerName2 = "Data Source=(local)\\SQLEXPRESS;Integrated Security=SSPI;";
                string connectionStringLocal = null;
                string sqlProductName      = "";
                string sqlEdition          = "";
                string sqlProductVersion   = "";
                string sqlProductFileVersion = "";
                long bridemexDbFileSizeKb = 0;
                SqlEngineEdition? sqlEngineEdition = null;
                // The default instance is tried first and its SqlException swallowed. If it fails,
                // the SQLEXPRESS instance is tried, and a failure there reaches the catch below as
                // an error.
                SqlConnection connSql = new SqlConnection();
                try
                {
                    rtf.Write(resMgr.GetString("ConnectSQL"));
                    try
                    {
                        connSql.ConnectionString = commonServerName1;
                        connSql.Open();
                        connectionStringLocal = commonServerName1;
                    }
                    catch (SqlException) { }
                    if (string.IsNullOrEmpty(connectionStringLocal))
                    {
                        connSql.ConnectionString = commonServerName2;
                        connSql.Open();
                        connectionStringLocal = commonServerName2;
                    }
                    // Each property query returns a single scalar. ExecuteScalar returns the first
                    // column of the first row.
                    using (SqlCommand cmdSql = connSql.CreateCommand())
                    {
                        cmdSql.CommandText = "SELECT SERVERPROPERTY('ProductVersion')";
                        sqlProductVersion = cmdSql.ExecuteScalar().ToString();
                        cmdSql.CommandText = "SELECT SERVERPROPERTY('Edition')";
                        sqlEdition = cmdSql.ExecuteScalar().ToString();
                        cmdSql.CommandText = "SELECT SERVERPROPERTY('EngineEdition')";
                        // EngineEdition is cast only when it comes back as an int; any other
                        // result leaves sqlEngineEdition null, which the switch treats as
                        // unlimited.
                        if (cmdSql.ExecuteScalar() is int) sqlEngineEdition = (SqlEngineEdition)cmdSql.ExecuteScalar();
                        cmdSql.CommandText = "EXEC xp_msver 'ProductName'";
                        using (SqlDataReader reader = cmdSql.ExecuteReader())
                        if (reader.Read())
                        {
                            // xp_msver returns one row per property, with the text value in the
                            // Character_Value column.
                            sqlProductName = reader["Character_Value"].ToString();
                        }
                         cmdSql.CommandText = "EXEC xp_msver 'FileVersion'";
                        using (SqlDataReader reader = cmdSql.ExecuteReader())
                        if (reader.Read())
                        {
                            sqlProductFileVersion = reader["Character_Value"].ToString();
                        }
                    }
                }
                catch (SqlException sqlExc)
                {
                    // Line breaks in the server message are replaced with spaces, and the message
                    // is passed through RtfLineWriter.Escape before being formatted into the
                    // localized error line.
                    string excMsg = RtfLineWriter.Escape(sqlExc.Message.Replace("\r\n", " "));
                    rtf.Write(resMgr.GetString("ErrorSqlServer", excMsg), State.Error);
                    returnVal = ReturnEnum.Error;
                    return;
                }
                finally
                {
                    // The finally block also runs on the return inside the catch, so the
                    // connection is closed on every path.
                    connSql.Close();
                    connSql = null;
                }
                rtf.Write(resMgr.GetString("InfoSqlServer", sqlProductName, sqlEdition, sqlProductVersion, sqlProductFileVersion), State.Info);
                string[] version = sqlProductVersion.Split('.');
                if (version.Length > 0)
                {
                    int majorVersion = Convert.ToInt32(version[0]);
                }

                // A null edition becomes 0, which matches no case, and so falls to the default
                // branch.
                switch (sqlEngineEdition.GetValueOrDefault())
                {
                    // Thresholds are in KB, like bridemexSizeKb. Personal: red from 0x200000 =
                    // 2,097,152 KB (2 GB), yellow from 0x166666 = 1,467,990 KB, about 70% of that.
                    case SqlEngineEdition.Personal: minSize = 0x166666; maxSize = 0x200000; break;
                    // Express thresholds in KB: red from 0x400000 = 4,194,304 KB (4 GB), yellow
                    // from 0x366666 = 3,565,158 KB, about 85% of that.
                    case SqlEngineEdition.Express: minSize = 0x366666; maxSize = 0x400000; break;
                    // Any other edition, such as Standard or Enterprise, counts as unlimited. The
                    // worker returns here, without a file scan or size dialog.
                    default:
                        rtf.Write(resMgr.GetString("FoundSqlEnterpriseServer"), State.Success);
                        returnVal = ReturnEnum.NotLimited;
                        return;
                }

                // IpPbx-Datenbank prüfen
                int bridemexDbVersion = 0;
                int bridemexUsers     = 0;
                FileInfo dbFileInfo = null;
                SqlConnection connBridemex = new SqlConnection();
                try
                {
                    // Both candidate connection strings end with a semicolon, so the catalog can
                    // be appended directly.
                    connBridemex.ConnectionString = connectionStringLocal + "Initial Catalog=IpPbx;";
                    connBridemex.Open();
                    using (SqlCommand cmdBridemex = connBridemex.CreateCommand())
                    {
                        // DbFileName und Groesse
                        cmdBridemex.CommandText = "SELECT filename FROM sysfiles WHERE (status & 0x40 != 0x40)";
                        // Status bit 0x40 in sysfiles marks the log file, so this selects the data
                        // file; its name comes from the first matching row.
                        dbFileInfo = new FileInfo(cmdBridemex.ExecuteScalar().ToString().Trim());
                        // sysfiles.size counts 8 KB pages, so 128 pages give 1,024 KB. The bigint
                        // result arrives as a long, which the type test below expects.
                        cmdBridemex.CommandText = "SELECT (CONVERT(bigint, size)*8) FROM sysfiles WHERE (status & 0x40 != 0x40)";
                        if (cmdBridemex.ExecuteScalar() is long)
                            bridemexDbFileSizeKb = (long)cmdBridemex.ExecuteScalar();

                        // DataSpaceUsed in Groesse umrechnen:
                        cmdBridemex.CommandText = "CREATE TABLE #tmp_sfs (FileId int not null, FileGroup int not null, TotalExtents dec(15,0) not null, UsedExtents dec(15,0) not null, Name varchar(200) not null, FileName varchar(200) not null); " +
                                             "INSERT INTO #tmp_sfs EXEC('DBCC SHOWFILESTATS'); " +
                                             "SELECT (CONVERT(bigint, #tmp_sfs.UsedExtents)*64) FROM #tmp_sfs; " +
                                             "DROP TABLE #tmp_sfs";
                        // DBCC SHOWFILESTATS reports used extents of 64 KB each (8 pages of 8 KB),
                        // so 100 extents give 6,400 KB. Only the first row's value is taken.
                        if (cmdBridemex.ExecuteScalar() is long)
                            bridemexDbSizeKb = (long)cmdBridemex.ExecuteScalar();

                        // db version, user count
                        cmdBridemex.CommandText = "SELECT Version FROM SchemaVersion ORDER BY Version DESC";
                        // Sorting descending makes the scalar the highest schema version. If the
                        // result is not an int, the version stays 0.
                        if (cmdBridemex.ExecuteScalar() is int)
                            bridemexDbVersion = (int)cmdBridemex.ExecuteScalar();
                        cmdBridemex.CommandText = "SELECT COUNT(UserID) FROM Users";
                        if (cmdBridemex.ExecuteScalar() is int)
                            bridemexUsers     = (int)cmdBridemex.ExecuteScalar();
                    }
                }
                catch (SqlException dbExc)
                {
                    string excMsg = RtfLineWriter.Escape(dbExc.Message.Replace("\r\n", " "));
                    rtf.Write(resMgr.GetString("ErrorDatabaseIpPbx", excMsg), State.Error);
                    returnVal = ReturnEnum.Error;
                    return;
                }
                finally
                {
                    // Closes the IpPbx connection on every path, including the return in the catch
                    // above.
                    connBridemex.Close();
                    connBridemex = null;

                }
                // Shows the file size from sysfiles next to the used space from SHOWFILESTATS,
                // both in KB.
                rtf.Write(resMgr.GetString("InfoDatabaseIpPbx", bridemexDbVersion, bridemexUsers, RtfLineWriter.Escape(dbFileInfo.Name), resMgr.GetSizeString(bridemexDbFileSizeKb), resMgr.GetSizeString(bridemexDbSizeKb)), State.Info);
            }
            catch (Exception exc)
            {
                rtf.Write(RtfLineWriter.Escape(exc.Message), State.Error);
                returnVal = ReturnEnum.Error;
                return;
            }



            // Verzeichnisstruktur scannen
            FileTreeNode rootNode = new FileTreeNode(resMgr.GetString("NodeTotal"));
            try
            {
                // The second MSI component gives the install root that all scanned folders are
                // relative to; missing or non-local registration reports error 1605.
                DirectoryInfo instDir = GetMsiComponentDirectory("{00000038-4C00-11D3-80BC-00105A653379}");
                if (instDir == null) throw new Win32Exception(1605); // Component is not registered

                rtf.Write(resMgr.GetString("BrowseFolder", RtfLineWriter.Escape(instDir.FullName)));

                // Data
                FileTreeNode nodeData = new FileTreeNode(resMgr.GetString("NodeData"));
                // Data\Defaults\Operator\PhoneClient
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\Ringing",  "*.*");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\Scripts",  "*.ase");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\Scripts",  "*.srb");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\Scripts",  "*.vbs");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\Scripts",  "*.dat");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\Skins",    "*.cab");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\VoiceMail", "*.wav");
                nodeData.AddFiles(instDir, @"Data\Defaults\Operator\PhoneClient\UserBitmaps", "*.bmp");
                // Data\PhoneClient
                nodeData.AddFiles(instDir, @"Data\PhoneClient\Ringing", "*.*");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\Scripts", "*.ase");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\Scripts", "*.srb");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\Scripts", "*.vbs");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\Scripts", "*.dat");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\Skins",   "*.cab");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\VoiceMail", "*.wav");
                nodeData.AddFiles(instDir, @"Data\PhoneClient\UserBitmaps", "*.bmp");
                // Data\System
                nodeData.AddFilesRecursive(instDir, @"Data\System", "*.*");
                // add to root
                rootNode.Nodes.Add(nodeData);

                // User-Verzeichnis-Struktur scannen
                FileTreeNode nodeUserRinging      = new FileTreeNode(resMgr.GetString("NodeRinging"));
                FileTreeNode nodeUserScripts      = new FileTreeNode(resMgr.GetString("NodeScripts"));
                FileTreeNode nodeUserSkins        = new FileTreeNode(resMgr.GetString("NodeSkins"));
                FileTreeNode nodeUserBitmaps      = new FileTreeNode(resMgr.GetString("NodeUserBitmaps"));
                FileTreeNode nodeUserVoiceMail    = new FileTreeNode(resMgr.GetString("NodeVoiceMail"));
                DirectoryInfo dirUser = new DirectoryInfo(Path.Combine(instDir.FullName, "User"));
                // GetDirectories throws if the User folder does not exist, and the catch below
                // then reports Error. Each user subfolder gets one child under each of the five
                // category nodes.
                foreach (DirectoryInfo dir in dirUser.GetDirectories())
                {
                    FileTreeNode nodeUserRinging2    = new FileTreeNode(dir.Name);
                    FileTreeNode nodeUserScripts2    = new FileTreeNode(dir.Name);
                    FileTreeNode nodeUserSkins2      = new FileTreeNode(dir.Name);
                    FileTreeNode nodeUserVoiceMail2  = new FileTreeNode(dir.Name);
                    FileTreeNode nodeUserBitmaps2    = new FileTreeNode(dir.Name);
                    nodeUserRinging2.AddFiles(dir, @"PhoneClient\Ringing", "*.*");
                    nodeUserScripts2.AddFiles(dir, @"PhoneClient\Scripts", "*.ase");
                    nodeUserScripts2.AddFiles(dir, @"PhoneClient\Scripts", "*.srb");
                    nodeUserScripts2.AddFiles(dir, @"PhoneClient\Scripts", "*.vbs");
                    nodeUserScripts2.AddFiles(dir, @"PhoneClient\Scripts", "*.dat");
                    nodeUserSkins2.AddFiles(dir,   @"PhoneClient\Skins", "*.cab");
                    nodeUserVoiceMail2.AddFiles(dir, @"PhoneClient\VoiceMail", "*.wav");
                    nodeUserBitmaps2.AddFiles(dir, @"PhoneClient\UserBitmaps", "*.bmp");
                    nodeUserRinging.Nodes.Add(nodeUserRinging2);
                    nodeUserScripts.Nodes.Add(nodeUserScripts2);
                    nodeUserSkins.Nodes.Add(nodeUserSkins2);
                    nodeUserVoiceMail.Nodes.Add(nodeUserVoiceMail2);
                    nodeUserBitmaps.Nodes.Add(nodeUserBitmaps2);
                }
                // add to root
                FileTreeNode nodeUserMain = new FileTreeNode(resMgr.GetString("NodeUser"));
                nodeUserMain.Nodes.Add(nodeUserRinging);
                nodeUserMain.Nodes.Add(nodeUserScripts);
                nodeUserMain.Nodes.Add(nodeUserSkins);
                nodeUserMain.Nodes.Add(nodeUserVoiceMail);
                nodeUserMain.Nodes.Add(nodeUserBitmaps);
                rootNode.Nodes.Add(nodeUserMain);

                // The byte total is integer-divided by 1024 to get the KB that GetSizeString is
                // given elsewhere; 1,536 bytes show as 1 KB.
                rtf.Write(resMgr.GetString("InfoSizeDir", rootNode.GetFileCountRecursive(), resMgr.GetSizeString(rootNode.GetFileLenghtRecursive() / 1024)), State.Info);
            }
            catch (Exception exc)
            {
                rtf.Write(RtfLineWriter.Escape(exc.Message), State.Error);
                returnVal = ReturnEnum.Error;
                return;
            }

            // Symmary
            long bridemexSizeKb = bridemexDbSizeKb + rootNode.GetFileLenghtRecursive() / 1024;
            // maxSize always has a value here, because unlimited editions returned at the switch.
            rtf.Write(resMgr.GetString("InfoTotalSize", resMgr.GetSizeString(bridemexSizeKb), resMgr.GetSizeString(maxSize.Value)), State.Info);

            // Sorting happens before the view is built, so the tree view shows children in the
            // sorted order.
            rootNode.SortByLenghtRecursive();
            // The size dialog's controls belong to the UI thread, so they are filled there; from
            // the worker, Mono's TreeView can deadlock on Expand.
            this.Invoke((MethodInvoker)delegate
            {
                formFileSize.treeViewFileSize.Nodes.Clear();
                AddNodeToTreeViewRec(formFileSize.treeViewFileSize.Nodes, rootNode);
                // The tree was just cleared, and AddNodeToTreeViewRec adds exactly one top node
                // for rootNode, so index 0 is the root. Its text is replaced to include the
                // database size.
                TreeNode firstNode = formFileSize.treeViewFileSize.Nodes[0];
                string text = string.Format("{0} {1}", resMgr.GetSizeString(bridemexDbSizeKb), resMgr.GetString("NodeDatabase"));
                TreeNode newNode = firstNode.Nodes.Add(text);
                newNode.ImageIndex = 0;
                newNode.SelectedImageIndex = 0;
                text = string.Format("{0} {1}", resMgr.GetSizeString(bridemexSizeKb), rootNode.ToString());
                firstNode.Text = text;
                firstNode.Expand();

                // Results
                int progBarMax = 100;
                // Percentage of the upper limit, capped at 100 so the progress bar stays in range
                // when over the limit. Example: 1,500,000 × 100 / 2,097,152 gives 71.
                int progBarVal = (int)((bridemexSizeKb*100) / maxSize);
                progBarVal = Math.Min(progBarMax, progBarVal);
                formFileSize.labelProgressBar.Text = resMgr.GetString("LabelProgressBar", progBarVal);
                formFileSize.progressBar.Value = progBarVal;
            });

            // Link id 0 is the one LinkClickedRtf answers by showing the size dialog.
            rtf.Write(RtfLineWriter.Hyperlink(resMgr.GetString("LinkResult"), 0), State.Info);
            // The thresholds split the total into three bands. With Personal limits, 1,500,000 KB
            // is at least 1,468,006 and below 2,097,152, so it gives Yellow. Anything at or over
            // maxSize gives Red.
            if (bridemexSizeKb < minSize && minSize.HasValue)
            {
                rtf.Write(resMgr.GetString("UpdateGreen"), State.Success);
                returnVal = ReturnEnum.Green;
            }
            else if (bridemexSizeKb >= minSize && minSize.HasValue && bridemexSizeKb < maxSize)
            {
                rtf.Write(resMgr.GetString("UpdateYellow"), State.Warning);
                returnVal = ReturnEnum.Yellow;
            }
            else
            {
                rtf.Write(resMgr.GetString("UpdateRed"), State.Error);
                returnVal = ReturnEnum.Red;
            }
        }

        /// <summary>
        /// Cancel is enabled only while the worker runs; OK and Refresh only after it finishes.
        /// Focus moves to whichever button is usable.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            buttonCancelDlg.Enabled = !enable;
            buttonOkDlg.Enabled     = enable;
            buttonRefresh.Enabled   = enable;
            if (enable)
            {
                buttonOkDlg.Focus();
            }
            else
            {
                buttonCancelDlg.Focus();
            }
        }


        // Rtf Schreiben
        private void WriteRtfBox(string rtf)
        {
            // Calls from the worker are re-entered on the UI thread through a synchronous Invoke,
            // which blocks the worker until the box is updated.
            if (richTextBox.InvokeRequired)
            {
                RtfLineWriter.WriteRtf rtfWriter = new RtfLineWriter.WriteRtf(WriteRtfBox);
                this.Invoke(rtfWriter, new object[] { rtf });
            }
            else if (richTextBox.IsDisposed)
            {
                // dialog was aborted by closing
                return;
            }
            else
            {
                // set text in rtf box
                richTextBox.Rtf = rtf;
                // Moving the caret to the end and scrolling keeps the newest line visible after
                // the whole text is replaced.
                richTextBox.Select(richTextBox.Text.Length, 0);
                richTextBox.ScrollToCaret();
            }
        }


        private void LinkClickedRtf(object sender, LinkClickedEventArgs e)
        {
            RtfLineWriter.GetHyperlinkText(e.LinkText);
            // Id 0 opens the size dialog offset from this form. Any other link text is passed to
            // the shell through Process.Start.
            if (RtfLineWriter.GetHyperlinkId(e.LinkText) == 0)
            {
                formFileSize.Show();
                formFileSize.DesktopLocation = this.DesktopLocation + new Size(25, 50);
            }
            else
            {
                System.Diagnostics.Process.Start(e.LinkText);
            }
        }

        /// <summary>
        /// Closes with whatever result the worker left in returnVal.
        /// </summary>
        private void buttonOkDlg_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// CancelAsync sets CancellationPending, which makes Return report Abort regardless of what
        /// the worker stores. The Escape key triggers this too, since this is the CancelButton.
        /// </summary>
        private void buttonCancelDlg_Click(object sender, EventArgs e)
        {
            backgroundWorkerMain.CancelAsync();
            this.Close();
        }

        /// <summary>
        /// Reachable only after the worker completes, because the button is disabled while it runs,
        /// so no later worker write replaces Refresh.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            returnVal = ReturnEnum.Refresh;
            this.Close();
        }

        /// <summary>
        /// Return codes of MsiLocateComponent. Only Local lets GetMsiComponentDirectory return a
        /// directory. Advertised and Removed share the value 1.
        /// </summary>
        internal enum MsiInstallState
        {
            NotUsed     = -7,
            BadConfig   = -6,
            Incomplete  = -5,
            SourceAbsent= -4,
            MoreData    = -3,
            InvalidArg  = -2,
            Unknown     = -1,
            Broken      =  0,
            Advertised  =  1,
            Removed     =  1,
            Absent      =  2,
            Local       =  3,
            Source      =  4,
            Default     =  5,
        }
        /// <summary>
        /// CharSet.Auto selects the Unicode entry point on Windows NT systems. pathSize is in/out:
        /// buffer capacity in, path length out.
        /// </summary>
        [DllImport("msi.dll", EntryPoint = "MsiLocateComponent", CharSet = CharSet.Auto)]
        static extern MsiInstallState MsiLocateComponent(string component, System.Text.StringBuilder path, ref uint pathSize);

        /// <summary>
        /// Returns the directory of the component's key path only when the component is installed
        /// locally, the path is non-empty and the folder exists. Otherwise it returns null, and
        /// callers turn that into error 1605.
        /// </summary>
        private DirectoryInfo GetMsiComponentDirectory(string msiComponentID)
        {
            const uint MAX_PATH = 260;
            uint pathSize = MAX_PATH;
            StringBuilder sb = new StringBuilder((int)MAX_PATH);

            MsiInstallState msiState = MsiLocateComponent(msiComponentID, sb, ref pathSize);
            if (msiState == MsiInstallState.Local && sb.Length > 0)
            {
                FileInfo bridemexConfigFile = new FileInfo(sb.ToString());
                if (bridemexConfigFile.Directory.Exists) return bridemexConfigFile.Directory;
            }
            return null;
        }

        /// <summary>
        /// Mirrors a FileTreeNode into the view, depth-first. Each folder node shows its recursive
        /// size and gets image 2. Its files come first, with image 1, their size, name and
        /// full-path tooltip, followed by the child folders. Files under 1,024 bytes show 0 KB.
        /// </summary>
        private void AddNodeToTreeViewRec(TreeNodeCollection viewTree, FileTreeNode fileTree)
        {
            long sizeKb = fileTree.GetFileLenghtRecursive() / 1024;
            string nodeText = string.Format("{0} {1}", resMgr.GetSizeString(sizeKb), fileTree.ToString());
            TreeNode newNode = viewTree.Add(nodeText);
            newNode.ImageIndex = 2;
            newNode.SelectedImageIndex = 2;
            foreach (FileInfo file in fileTree.Files)
            {
                nodeText = string.Format("{0} - {1}", resMgr.GetSizeString(file.Length / 1024), file.Name);
                TreeNode newFileNode =  newNode.Nodes.Add(nodeText);
                newFileNode.ImageIndex = 1;
                newFileNode.SelectedImageIndex = 1;
                newFileNode.ToolTipText = file.FullName;
            }
            foreach (FileTreeNode tree in fileTree.Nodes)
            {
                AddNodeToTreeViewRec(newNode.Nodes, tree);
            }
        }

        /// <summary>
        /// formFileSize is disposed separately because the constructor creates it outside the
        /// designer container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing) formFileSize.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Refresh start disabled to match EnableButtons(false) before the worker begins. OK
        /// is the AcceptButton and Cancel is the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            PictureBox logoPictureBox;
            Panel panelTop;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            this.labelHeader = new Label();
            this.richTextBox = new RichTextBox();
            this.buttonOkDlg = new Button();
            this.buttonCancelDlg = new Button();
            this.backgroundWorkerMain = new BackgroundWorker();
            this.buttonRefresh = new Button();
            logoPictureBox = new PictureBox();
            panelTop = new Panel();
            ((ISupportInitialize)(logoPictureBox)).BeginInit();
            panelTop.SuspendLayout();
            this.SuspendLayout();
            //
            // logoPictureBox
            //
            logoPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            logoPictureBox.Image = CheckDbUpdate.Properties.Resources.logoMain;
            logoPictureBox.Location = new Point(0, 0);
            logoPictureBox.Name = "logoPictureBox";
            logoPictureBox.Size = new Size(133, 318);
            logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            logoPictureBox.TabIndex = 17;
            logoPictureBox.TabStop = false;
            //
            // panelTop
            //
            panelTop.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelTop.BackColor = SystemColors.Window;
            panelTop.BorderStyle = BorderStyle.FixedSingle;
            panelTop.Controls.Add(this.labelHeader);
            panelTop.Controls.Add(logoPictureBox);
            panelTop.Controls.Add(this.richTextBox);
            panelTop.Location = new Point(-1, -1);
            panelTop.Margin = new Padding(0);
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(494, 319);
            panelTop.TabIndex = 0;
            //
            // labelHeader
            //
            this.labelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelHeader.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new Point(139, 9);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new Size(341, 63);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = "[Header]";
            //
            // richTextBox
            //
            this.richTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextBox.BackColor = SystemColors.Window;
            this.richTextBox.BorderStyle = BorderStyle.None;
            this.richTextBox.Location = new Point(139, 75);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.Size = new Size(341, 229);
            this.richTextBox.TabIndex = 0;
            this.richTextBox.TabStop = false;
            this.richTextBox.Text = "[RTF Text...]";
            this.richTextBox.LinkClicked += new LinkClickedEventHandler(this.LinkClickedRtf);
            //
            // buttonOkDlg
            //
            this.buttonOkDlg.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOkDlg.DialogResult = DialogResult.OK;
            this.buttonOkDlg.Enabled = false;
            this.buttonOkDlg.ImeMode = ImeMode.NoControl;
            this.buttonOkDlg.Location = new Point(400, 331);
            this.buttonOkDlg.Name = "buttonOkDlg";
            this.buttonOkDlg.Size = new Size(80, 23);
            this.buttonOkDlg.TabIndex = 3;
            this.buttonOkDlg.Text = "[OK]";
            this.buttonOkDlg.Click += new EventHandler(this.buttonOkDlg_Click);
            //
            // buttonCancelDlg
            //
            this.buttonCancelDlg.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancelDlg.DialogResult = DialogResult.Cancel;
            this.buttonCancelDlg.ImeMode = ImeMode.NoControl;
            this.buttonCancelDlg.Location = new Point(314, 331);
            this.buttonCancelDlg.Name = "buttonCancelDlg";
            this.buttonCancelDlg.Size = new Size(80, 23);
            this.buttonCancelDlg.TabIndex = 2;
            this.buttonCancelDlg.Text = "[Cancel]";
            this.buttonCancelDlg.Click += new EventHandler(this.buttonCancelDlg_Click);
            //
            // backgroundWorkerMain
            //
            this.backgroundWorkerMain.WorkerSupportsCancellation = true;
            this.backgroundWorkerMain.DoWork += new DoWorkEventHandler(this.BackgroundWorkerDoWork);
            this.backgroundWorkerMain.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorkerCompleted);
            //
            // buttonRefresh
            //
            this.buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonRefresh.Enabled = false;
            this.buttonRefresh.Location = new Point(219, 331);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(80, 23);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "[Refresh]";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new EventHandler(this.buttonRefresh_Click);
            //
            // FormMain
            //
            this.AcceptButton = this.buttonOkDlg;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancelDlg;
            this.ClientSize = new Size(492, 366);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(panelTop);
            this.Controls.Add(this.buttonOkDlg);
            this.Controls.Add(this.buttonCancelDlg);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(500, 400);
            this.Name = "FormMain";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Text = "[RTF Text]";
            this.Shown += new EventHandler(this.FormMain_Shown);
            ((ISupportInitialize)(logoPictureBox)).EndInit();
            panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Read through Return: Abort after Cancel, Error, NoAdminRights and NotLimited come from
        /// the early exits, Green, Yellow and Red from the size comparison, and Refresh from its
        /// button.
        /// </summary>
        public enum ReturnEnum
        {
            Abort         = 1,
            Error         = 2,
            NoAdminRights = 3,
            NotLimited    = 4,
            Green         = 5,
            Yellow        = 6,
            Red           = 7,
            Refresh       = 8,
        }

        /// <summary>
        /// Cast from SERVERPROPERTY('EngineEdition'). Only Personal and Express set size
        /// thresholds; every other value counts as unlimited.
        /// </summary>
        private enum SqlEngineEdition
        {
            Personal   = 1,
            Standart   = 2,
            Enterprise = 3,
            Express    = 4,
        }
    }
}
