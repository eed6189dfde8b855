/*
 * Appends lines to a per-user log file in the user data folder, optionally time-stamped.
 */
using System;
using System.IO;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
  public static class LogHelper
  {
    /// <summary>
    /// Computed once at type initialization; falls back to "rda" when CurrentUser is null or empty.
    /// </summary>
    public static readonly string LOG_FILE = (string.IsNullOrEmpty(GlobalDef.CurrentUser) ? "rda" : GlobalDef.CurrentUser) + ".log";
    public static readonly string LOG_PATH = Path.Combine(GlobalDef.UserDataPath, LOG_FILE);

    public static void LogMessage(string msg, bool prefixByTime = true)
    {
      // Opens, appends and closes the file on each call; AppendText creates it if absent.
      using (StreamWriter streamWriter = File.AppendText(LogHelper.LOG_PATH))
        streamWriter.WriteLine(prefixByTime ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t\t" + msg : msg);
    }
  }
}
