/*
 * Enables visual styles and default GDI TextRenderer text drawing, calls that must come before any
 * window is created, then runs a new BraraViaMain form through SingleApplication.Run.
 */
using System;
using System.Windows.Forms;
using NetSnap.SingleInstance;


namespace BraraVia
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SingleApplication.Run(new BraraViaMain());
        }
    }
}
