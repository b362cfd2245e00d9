/*
 * Starts the application with one main window and lets only one instance run, using a named mutex
 * that the first process creates and holds.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using VeldaRix.Windows;

namespace VeldaRix {
    internal static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            bool created;
            // The Global\ prefix makes the name visible across sessions; created is false when
            // another process already owns the mutex.
            var mutex   = new Mutex(true, @"Global\" + Constants.AppName, out created);
            if (created) {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainWindow());
                // Keeps the mutex reachable until Run returns, so it cannot be collected and
                // released while the window is open.
                GC.KeepAlive(mutex);
            } else {
                MessageBox.Show("Another instance is already running!", Constants.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
