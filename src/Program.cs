/*
 * Reads an optional language and name from the command line and keeps opening a fresh main window
 * while its result is Refresh. It then returns that result as the process exit code.
 */
using System;
using System.Windows.Forms;

namespace CheckDbUpdate {
    static class Program {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static int Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string language = null;
            if (args.Length >= 1) {
                // Any first argument that starts with "de", in any letter case, selects German;
                // otherwise language stays null.
                if (args[0].ToLower().StartsWith("de")) {
                    language = "de";
                }
            }
            string oemName = "VelvodexWare";
            if (args.Length >= 2) {
                oemName = args[1];
            }
            FormMain mainForm;
            do {
                mainForm = new FormMain(language, oemName);
                Application.Run(mainForm);
            } while (mainForm.Return == FormMain.ReturnEnum.Refresh);
            return (int)mainForm.Return;
        }
    }
}
