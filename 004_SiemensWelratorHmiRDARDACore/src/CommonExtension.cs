/*
 * Builds an ApplicationLog record for a message as an extension on a log4net logger. The time uses
 * a format read from the ApplicationLog resources, and the severity text is a localized name for
 * the LogTypeEnum value. Each one falls back to a fixed default when its resource is missing.
 */
using Siemens.Welrator.Hmi.RDA.RDACommon;
using System;
using System.IO.Ports;
using System.Text;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal static class CommonExtension
    {
        private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(ApplicationLog).FullName, typeof(ApplicationLog).Assembly);
        public static ApplicationLog GetLog(this log4net.ILog logWriter, LogTypeEnum logType, string message)
        {
            ApplicationLog log = new ApplicationLog
            {
                LogTime = DateTime.Now.ToString(resourceManager.GetString("DATE_TIME_FORMAT") ?? "yyyy-MM-dd HH:mm:ss"),
                LogMessage = message,
            };
            // Severity is filled in only when the logger has info level enabled. Otherwise
            // LogSeverity keeps its default, and only the time and message are set.
            if (logWriter.IsInfoEnabled)
            {
                switch (logType)
                {
                    case LogTypeEnum.Warning:
                        log.LogSeverity = resourceManager.GetString("Warning") ?? LogTypeEnum.Warning.ToString();
                        break;
                    case LogTypeEnum.Error:
                        log.LogSeverity = resourceManager.GetString("Error") ?? LogTypeEnum.Error.ToString();
                        break;
                    case LogTypeEnum.Info:
                    // Info and any enum value not listed above share this branch, so an unknown
                    // type is reported with the Info text.
                    default:
                        log.LogSeverity = resourceManager.GetString("Info") ?? LogTypeEnum.Info.ToString();
                        break;
                }
            }
            return log;
        }
    }
}
