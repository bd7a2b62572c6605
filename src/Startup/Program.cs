/*
 * Turns on visual styles and GDI-based text rendering, then runs the message loop until MainForm
 * closes.
 */
using System.Windows.Forms;

namespace Startup {
    internal static class AppLauncher {
        [System.STAThread]
        static void Main() {
            StartApplication();
        }

        internal static void StartApplication() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new RALROTIX.MainForm());
        }
    }
}
