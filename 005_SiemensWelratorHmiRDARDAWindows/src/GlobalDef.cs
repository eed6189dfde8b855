using System.IO;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    /// <summary>
    /// Application-wide state. CurrentUser is set at login; until then it is null.
    /// </summary>
    public static class GlobalDef
    {
        public static string CurrentUser;

        /// <summary>
        /// Folder of the user's files, e.g. the log of LogHelper.
        /// </summary>
        public static string UserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RDA");
    }
}
