using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    /// <summary>
    /// Win32 calls that keep the program to one instance: a second start finds the named mutex
    /// held and broadcasts WM_SHOWME, which BaseForm answers by raising its window.
    /// </summary>
    public static class NativeHelper
    {
        public const int HWND_BROADCAST = 0xffff;
        public const int ERROR_ALREADY_EXISTS = 183;
        public const string MUTEX_NAME = "Siemens.Welrator.Hmi.RDA.RDAWindows";

        public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32.dll")]
        public static extern int RegisterWindowMessage(string message);
    }
}
