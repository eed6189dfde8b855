/*
 * Holds one log entry's time, severity and message, all as strings.
 */
namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
  public class ApplicationLog
  {
    public string LogTime { get; set; }

    public string LogSeverity { get; set; }

    public string LogMessage { get; set; }
  }
}
