using System;
using System.Windows.Forms;

namespace ArmyBodger.UI
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or the call throws; GDI+ rendering is kept
            // for controls that support both.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new BodgerForm());
        }
    }
}
