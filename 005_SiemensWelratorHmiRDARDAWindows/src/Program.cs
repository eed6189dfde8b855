using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The handle stays open for the life of the process, so the name stays held.
            NativeHelper.CreateMutex(IntPtr.Zero, true, NativeHelper.MUTEX_NAME);
            if (Marshal.GetLastWin32Error() == NativeHelper.ERROR_ALREADY_EXISTS)
            {
                NativeHelper.PostMessage((IntPtr)NativeHelper.HWND_BROADCAST, NativeHelper.WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
