using System;
using System.Windows.Forms;

namespace Epings
{
    static class Program
    {
        /// <summary>
        /// Starts the game; "-developer" on the command line turns on developer mode.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm mainForm = new MainForm();
            mainForm.SetDeveloperMode(Array.IndexOf(args, "-developer") >= 0);
            mainForm.Run();
        }
    }
}
