using System;
using System.Management;
using System.ServiceProcess;
using System.Windows.Forms;
using static TraceConceptDefines;

namespace TraceViewer
{
    /// <summary>
    /// The entry point runs FormMain on an STA thread, which Windows Forms requires.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
