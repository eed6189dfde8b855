using System.Diagnostics;
using System.Reflection;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    public static class IOHelper
    {
        /// <summary>
        /// The version of this program's assembly, e.g. "1.0.0.0".
        /// </summary>
        public static string GetAssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Opens a file or address with the program the shell has for it.
        /// </summary>
        public static void OpenURIWithShell(string uri)
        {
            Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }
    }
}
