/*
 * Starts the Windows Forms app: it sets rendering defaults, runs the message loop on a Main form,
 * then disposes that form once the loop ends.
 */
using System;
using System.Windows.Forms;

namespace TabletMain
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Main form = new Main();
            Application.Run(form);
            form.Dispose();
        }
    }
}
