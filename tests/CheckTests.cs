using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CheckDbUpdate.Tests
{
    /// <summary>
    /// The stand-ins of stubs/: the SQL Server stand-in on a data folder with IpPbx.mdf, and the
    /// component registry of the Windows Installer stand-in.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        /// <summary>
        /// Component code the registry file maps to Server.config; the checked program looks up the
        /// config directory through it.
        /// </summary>
        public const string ConfigComponent = "{00000012-4C00-11D3-80BC-00105A653379}";
        /// <summary>
        /// Component code the registry file maps to the installation folder, written with a
        /// trailing slash.
        /// </summary>
        public const string InstallComponent = "{00000038-4C00-11D3-80BC-00105A653379}";
        /// <summary>
        /// Random folder under the temp path; Dispose deletes it with everything the tests created
        /// inside.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public readonly string Stubs;
        private Process server;
        /// <summary>
        /// Edition the running server was started with, so Serve can skip a restart for the same
        /// edition.
        /// </summary>
        private string edition;

        public StandIns()
        {
            // Walks up from the test binaries until an ancestor holds stubs/sqlserver.py, so the
            // tests work from any build output depth.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "sqlserver.py"))) dir = Path.GetDirectoryName(dir);
            Stubs = Path.Combine(dir, "stubs");
            Directory.CreateDirectory(Path.Combine(Root, "Data"));
            Directory.CreateDirectory(Path.Combine(Root, "Config"));
            File.WriteAllText(Path.Combine(Root, "Config", "Server.config"), "");
            // Builds IpPbx.mdf as a SQLite database by running IpPbx.sql through python3, and
            // waits so the file exists before any server starts.
            Process.Start(new ProcessStartInfo("python3", string.Format(
                "-c \"import sqlite3, sys; sqlite3.connect(sys.argv[1]).executescript(open(sys.argv[2]).read())\" \"{0}\" \"{1}\"",
                Path.Combine(Root, "Data", "IpPbx.mdf"), Path.Combine(Stubs, "IpPbx.sql"))) { UseShellExecute = false }).WaitForExit();
            Environment.SetEnvironmentVariable("MSI_COMPONENTS", Path.Combine(Root, "components.txt"));
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", Path.Combine(Root, "ntlm.txt"));
            File.WriteAllText(Path.Combine(Root, "ntlm.txt"), "WORKGROUP:" + Environment.UserName + ":password\n");
        }

        /// <summary>Runs the server stand-in with this edition; null stops it.</summary>
        public void Serve(string edition)
        {
            // Same edition already running: keep it, so the per-test Serve("Express") call costs
            // nothing after the first test.
            if (server != null && edition == this.edition) return;
            if (server != null)
            {
                server.Kill();
                server.WaitForExit();
                server = null;
            }
            this.edition = edition;
            // Drops pooled connections, which point at the killed server and would fail on reuse.
            SqlConnection.ClearAllPools();
            // A null edition only stops the server; Dispose relies on this.
            if (edition == null) return;
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Format("\"{0}\" --data \"{1}\" --edition {2}",
                Path.Combine(Stubs, "sqlserver.py"), Path.Combine(Root, "Data"), edition));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            Assert.StartsWith("listening", server.StandardOutput.ReadLine());
        }

        /// <summary>
        /// Sends a Unix signal to the running server through the kill command; the server must be
        /// running, or server.Id throws on null.
        /// </summary>
        public void Signal(string signal)
        {
            Process.Start("kill", "-" + signal + " " + server.Id).WaitForExit();
        }

        /// <summary>
        /// A new installation folder, registered with both components; bigFile is a sparse file's
        /// length in Data\System.
        /// </summary>
        public string Install(long bigFile = 0, bool userFolder = true)
        {
            // Each call makes a fresh random folder, so files from earlier tests never add to the
            // sizes.
            string dir = Path.Combine(Root, Path.GetRandomFileName());
            // Lengths in bytes: 3072 + 1024 + 5120 (Skin.cab) make the 9 KB the tests expect;
            // Readme.txt's 500 bytes are not among them.
            CreateFile(Path.Combine(dir, "Data/PhoneClient/Ringing/Ring.wav"), 3072);
            CreateFile(Path.Combine(dir, "Data/PhoneClient/Scripts/Call.vbs"), 1024);
            CreateFile(Path.Combine(dir, "Data/PhoneClient/Scripts/Readme.txt"), 500);
            // The big file is only made for a positive length, so 0 leaves the installation at the
            // small files.
            if (bigFile > 0) CreateFile(Path.Combine(dir, "Data/System/Logs/Big.dat"), bigFile);
            // Without this file the installation has no User folder, which the check reports as an
            // error.
            if (userFolder) CreateFile(Path.Combine(dir, "User/Anna/PhoneClient/Skins/Skin.cab"), 5120);
            // Overwrites the whole registry with both components, so that any registration left by
            // an earlier test is replaced.
            Register(ConfigComponent + " " + Path.Combine(Root, "Config", "Server.config"), InstallComponent + " " + dir + "/");
            return dir;
        }

        public void Register(params string[] lines)
        {
            File.WriteAllLines(Environment.GetEnvironmentVariable("MSI_COMPONENTS"), lines);
        }

        /// <summary>
        /// Creates missing parent folders, then sets the length without writing data, so that a 3
        /// GB file costs no disk writes.
        /// </summary>
        private static void CreateFile(string path, long length)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path)) stream.SetLength(length);
        }

        /// <summary>
        /// Stops the server first, so that no process still holds files in Root while the folder is
        /// deleted.
        /// </summary>
        public void Dispose()
        {
            Serve(null);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// xUnit builds one StandIns for the whole class and passes it to every test instance.
    /// </summary>
    public class CheckTests : IClassFixture<StandIns>
    {
        // IpPbx.sql fills less than one 64 KB extent, so the database counts 64 KB.
        private const long DatabaseKb = 64;
        // The small files of StandIns.Install: 3 KB + 1 KB + 5 KB.
        private const long SmallFilesKb = 9;
        /// <summary>
        /// The shared fixture; its server and registry outlive each test.
        /// </summary>
        private readonly StandIns standIns;

        public CheckTests(StandIns standIns)
        {
            this.standIns = standIns;
            // Resets the edition each test starts from; tests that need another edition call Serve
            // again.
            standIns.Serve("Express");
        }

        /// <summary>
        /// Reads a private instance field by reflection; a wrong name makes GetField return null
        /// and the call throw NullReferenceException.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// What Run gathered: the exit code of Main, the status text and size dialog of the last
        /// form handled, each distinct FormMain seen, and an exception from whenDone.
        /// </summary>
        private class Check
        {
            public int ExitCode;
            public string Text;
            public FormFileSize Sizes;
            public List<FormMain> Forms = new List<FormMain>();
            public Exception Error;
        }

        /// <summary>
        /// Runs Program.Main as the program starts. Each window's check is left to run; when it ends,
        /// the next of the buttons is clicked (Cancel as soon as the check has begun), after
        /// whenDone had the window.
        /// </summary>
        private static Check Run(Action<FormMain> whenDone, params string[] buttons)
        {
            // Run runs the program on this thread, and a timer ticking in its message loop drives
            // the buttons.
            Check check = new Check();
            // Without buttons, one OK click ends the check.
            Queue<string> clicks = new Queue<string>(buttons.Length > 0 ? buttons : new[] { "buttonOkDlg" });
            // A WinForms timer ticks on the UI thread inside Main's message loop, so it can read
            // and click controls directly.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // Looks at the first open FormMain; after Refresh this is the new window.
                FormMain form = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
                // Ticks with no window yet, or after the last click, do nothing.
                if (form == null || clicks.Count == 0) return;
                RichTextBox status = Field<RichTextBox>(form, "richTextBox");
                // Cancel is clicked as soon as status text appears; any other button waits for OK
                // to be enabled, which marks the end of the check.
                if (!(clicks.Peek() == "buttonCancelDlg" ? status.Text.Length > 0 : Field<Button>(form, "buttonOkDlg").Enabled)) return;
                // Each window is recorded once, although a window may be handled by several
                // clicks.
                if (!check.Forms.Contains(form)) check.Forms.Add(form);
                check.Text = status.Text;
                check.Sizes = Field<FormFileSize>(form, "formFileSize");
                // An exception from the Tick handler would escape into the program's message loop,
                // so it is kept and rethrown after Main returns.
                try
                {
                    if (whenDone != null) whenDone(form);
                }
                catch (Exception exc)
                {
                    check.Error = exc;
                }
                // Clicks the next queued button; the program then closes, refreshes or cancels.
                Field<Button>(form, clicks.Dequeue()).PerformClick();
            };
            timer.Start();
            // Starts the program through its non-public static Main with no arguments and returns
            // only when the program ends; its return value is the exit code.
            check.ExitCode = (int)typeof(FormMain).Assembly.GetType("CheckDbUpdate.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            // Stops further ticks, so this timer cannot click in the next test.
            timer.Dispose();
            // A failed assertion inside whenDone fails the test here, after the program has
            // closed.
            if (check.Error != null) throw check.Error;
            return check;
        }

        /// <summary>
        /// Plain run without a callback on the windows.
        /// </summary>
        private static Check Run(params string[] buttons)
        {
            return Run(null, buttons);
        }

        /// <summary>
        /// Expected total 73 KB = 64 KB database + 9 KB small files; the size tree orders Users 5,
        /// Data 4 and Database 64 in that order.
        /// </summary>
        [Fact]
        public void SmallInstallationOnExpressIsGreenWithSizeTree()
        {
            string dir = standIns.Install();
            Check check = Run();
            Assert.Equal((int)FormMain.ReturnEnum.Green, check.ExitCode);
            Assert.Contains("Microsoft SQL Server Express Edition, version 9.00.5000.00", check.Text);
            Assert.Contains("schema version 14, 4 users, data file IpPbx.mdf", check.Text);
            Assert.Contains("Installation folder: 3 files with 9 KB", check.Text);
            Assert.Contains("Total size: 73 KB of at most 4096.00 MB", check.Text);
            Assert.Contains("update can be installed.", check.Text);

            // The root node of the size tree carries the total; its children are the groups.
            TreeNode total = check.Sizes.treeViewFileSize.Nodes[0];
            Assert.Equal("73 KB Total Size", total.Text);
            Assert.Equal(new[] { "5 KB Users", "4 KB Data", "64 KB Database IpPbx" }, total.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode data = total.Nodes[1];
            Assert.Equal(new[] { "3 KB - Ring.wav", "1 KB - Call.vbs" }, data.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(Path.Combine(dir, "Data/PhoneClient/Ringing/Ring.wav"), data.Nodes[0].ToolTipText);
            // Skins sits below the Users node among its other children, so it is found by text
            // rather than by position.
            TreeNode skins = total.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "5 KB Skins");
            Assert.Equal("5 KB - Skin.cab", skins.Nodes[0].Nodes[0].Text);
            // 73 KB of the 4096 MB limit (4,194,304 KB) rounds to 0%.
            Assert.Equal("0% of the limit", check.Sizes.labelProgressBar.Text);
            Assert.Equal(0, check.Sizes.progressBar.Value);
        }

        [Fact]
        public void TotalFromYellowThresholdOnIsYellow()
        {
            // The big file is sized so that the total, database and small files included, comes to
            // exactly 0x366666 KB.
            standIns.Install((0x366666 - DatabaseKb - SmallFilesKb) * 1024);
            Check check = Run();
            Assert.Equal((int)FormMain.ReturnEnum.Yellow, check.ExitCode);
            Assert.Equal("84% of the limit", check.Sizes.labelProgressBar.Text);
            Assert.Equal(84, check.Sizes.progressBar.Value);
        }

        [Fact]
        public void TotalAbovePersonalLimitIsRedWithBarCappedAt100()
        {
            // Personal Edition is checked against a 2048 MB limit.
            standIns.Serve("Personal");
            // A 3 GB big file alone passes the 2048 MB limit; the label and bar still stop at 100.
            standIns.Install(3L << 30);
            Check check = Run();
            Assert.Equal((int)FormMain.ReturnEnum.Red, check.ExitCode);
            Assert.Contains("Personal Edition", check.Text);
            Assert.Contains("of at most 2048.00 MB", check.Text);
            Assert.Equal("100% of the limit", check.Sizes.labelProgressBar.Text);
            Assert.Equal(100, check.Sizes.progressBar.Value);
        }

        [Fact]
        public void EnterpriseIsNotLimitedWithoutDatabaseOrFolderLines()
        {
            // Enterprise has no size limit, so the check ends without reading the database or
            // scanning the folder.
            standIns.Serve("Enterprise");
            standIns.Install();
            Check check = Run();
            Assert.Equal((int)FormMain.ReturnEnum.NotLimited, check.ExitCode);
            Assert.Contains("no database size limit", check.Text);
            Assert.DoesNotContain("IpPbx", check.Text);
            Assert.DoesNotContain("Installation folder", check.Text);
        }

        [Fact]
        public void UnregisteredComponentIsAnError()
        {
            standIns.Install();
            // Replaces the registry with only the install component, so the config component
            // lookup fails.
            standIns.Register(StandIns.InstallComponent + " " + standIns.Root + "/");
            Check check = Run();
            Assert.Equal((int)FormMain.ReturnEnum.Error, check.ExitCode);
            // The error comes before the check connects to the server.
            Assert.DoesNotContain("Connecting", check.Text);
        }

        [Fact]
        public void MissingDatabaseIsAnError()
        {
            standIns.Install();
            string database = Path.Combine(standIns.Root, "Data", "IpPbx.mdf");
            File.Move(database, database + ".away");
            try
            {
                Check check = Run();
                Assert.Equal((int)FormMain.ReturnEnum.Error, check.ExitCode);
                Assert.Contains("IpPbx could not be read: Cannot open database \"IpPbx\"", check.Text);
            }
            finally
            {
                // Puts the file back even on failure, because later tests share the same data
                // folder.
                File.Move(database + ".away", database);
            }
        }

        [Fact]
        public void InstallationWithoutUserFolderIsAnError()
        {
            // Installation without the User folder, which the check treats as an error.
            standIns.Install(userFolder: false);
            Check check = Run();
            Assert.Equal((int)FormMain.ReturnEnum.Error, check.ExitCode);
            Assert.Contains("Scanning the installation folder", check.Text);
            Assert.DoesNotContain("Installation folder:", check.Text);
        }

        [Fact]
        public void LinkShowsSizeDialogAndClosingOnlyHidesIt()
        {
            standIns.Install();
            Check check = Run(delegate(FormMain form)
            {
                RichTextBox status = Field<RichTextBox>(form, "richTextBox");
                MethodInfo onLinkClicked = typeof(RichTextBox).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
                LinkClickedEventArgs link = new LinkClickedEventArgs("file://Show\u00a0file\u00a0sizes#0");
                FormFileSize sizes = Field<FormFileSize>(form, "formFileSize");
                // Calls the protected OnLinkClicked by reflection, as a click on the link would.
                onLinkClicked.Invoke(status, new object[] { link });
                Assert.True(sizes.Visible);
                // Closing the size dialog must only hide it, so the same instance can be shown
                // again by the next link click.
                sizes.Close();
                Assert.False(sizes.Visible);
                Assert.False(sizes.IsDisposed);
                onLinkClicked.Invoke(status, new object[] { link });
                Assert.True(sizes.Visible);
                // Hides the dialog again before the OK click ends the program.
                sizes.Hide();
            });
            Assert.Equal((int)FormMain.ReturnEnum.Green, check.ExitCode);
        }

        [Fact]
        public void ClickOnNodeWithoutExistingFileDoesNothing()
        {
            // A size dialog built on its own, without a check run.
            using (FormFileSize sizes = new FormFileSize())
            {
                MethodInfo onClick = typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
                TreeNode folder = sizes.treeViewFileSize.Nodes.Add("folder");
                TreeNode gone = sizes.treeViewFileSize.Nodes.Add("gone");
                // Points at a file that does not exist; the folder node has no tooltip path at
                // all.
                gone.ToolTipText = Path.Combine(standIns.Root, "gone.wav");
                // Opening a folder through the shell throws on this Mono, so a click that gets that
                // far fails the test.
                foreach (TreeNode node in new[] { folder, gone })
                    onClick.Invoke(sizes.treeViewFileSize, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
            }
        }

        [Fact]
        public void RefreshRunsTheCheckAgainInANewWindow()
        {
            standIns.Install();
            // Refresh closes the first window and opens a second check; OK then ends the second.
            Check check = Run("buttonRefresh", "buttonOkDlg");
            Assert.Equal(2, check.Forms.Count);
            // The first window records Refresh as its result.
            Assert.Equal(FormMain.ReturnEnum.Refresh, check.Forms[0].Return);
            // The first window's size dialog is disposed along with it.
            Assert.True(Field<FormFileSize>(check.Forms[0], "formFileSize").IsDisposed);
            Assert.Equal((int)FormMain.ReturnEnum.Green, check.ExitCode);
        }

        [Fact]
        public void CancelWhileTheCheckRunsIsAbort()
        {
            standIns.Install();
            // A stopped server takes the connection but does not answer, so the check waits.
            standIns.Signal("STOP");
            // The process is resumed in finally, so a failed run leaves the shared server working
            // for the next test.
            Check check;
            try
            {
                check = Run("buttonCancelDlg");
            }
            finally
            {
                // Resumes the server, so the check's pending query can finish and later tests get
                // answers.
                standIns.Signal("CONT");
            }
            Assert.Equal((int)FormMain.ReturnEnum.Abort, check.ExitCode);
            // The worker may still be waiting on the resumed server; messages are pumped until it
            // ends, so it does not run into the next test.
            BackgroundWorker worker = Field<BackgroundWorker>(check.Forms[0], "backgroundWorkerMain");
            while (worker.IsBusy) Application.DoEvents();
        }

        [Fact]
        public void ComponentDirectoryComesFromTheInstallerRegistry()
        {
            // FormMain with null language and an OEM name, built without running a check.
            using (FormMain form = new FormMain(null, "Acme"))
            {
                MethodInfo locate = typeof(FormMain).GetMethod("GetMsiComponentDirectory", BindingFlags.NonPublic | BindingFlags.Instance);
                // The registry holds only the config component, pointing at Server.config.
                standIns.Register(StandIns.ConfigComponent + " " + Path.Combine(standIns.Root, "Config", "Server.config"));
                Assert.Equal(Path.Combine(standIns.Root, "Config"), ((DirectoryInfo)locate.Invoke(form, new object[] { StandIns.ConfigComponent })).FullName);
                // An unregistered component gives null, not an exception.
                Assert.Null(locate.Invoke(form, new object[] { StandIns.InstallComponent }));
            }
        }
    }
}
