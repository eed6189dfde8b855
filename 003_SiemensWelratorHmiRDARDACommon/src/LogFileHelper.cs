/*
 * Writes an application log, a local log and per-user log files under the user's local application
 * data folder, each through a log4net repository built by the inherited CreateLogger. One shared
 * instance is created up front, and its constructor sets up the application and local logs. The
 * user log stays null until CreateUserLogFile is called. The remote-user methods write to the user
 * log when it exists and fall back to the application log otherwise. Exceptions are turned into
 * text by GetErrorInfo before they are written.
 */
using System;
using System.Linq;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository;
using log4net.Config;

namespace Siemens.Welrator.Hmi.RDA.RDACommon
{
    /// <summary>
    /// 日志记录文件
    /// </summary>
    public class LogFileHelper:LogHelper
    {
        /// <summary>
        /// Created when the class is first used, so the application and local logs are set up
        /// before the first write.
        /// </summary>
        private static LogFileHelper instance = new LogFileHelper();
        public static LogFileHelper Instance
        {
            get
            {
                return instance;
            }
        }

        private PatternLayout layout;
        private readonly ILog applicationLog;
        private readonly ILog localLog;
        /// <summary>
        /// Null until CreateUserLogFile succeeds; replaced when a different user's log is created.
        /// </summary>
        private ILog userLog;
        private readonly string logFolderPath;
        private const string APPLICATION_NAME = "ApplicationRepository";
        private const string LOCAL_NAME = "LocalRepository";

        private LogFileHelper()
        {
            try
            {
                // The trailing separator is kept because file names are joined below by plain
                // string concatenation.
                logFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Siemens\SMART LINE Assistant\");
                // Shared by every file here: date, level padded to five characters, message,
                // newline.
                this.layout = new PatternLayout("%date %-5level %message%newline");

                //Create applicationLog
                this.applicationLog = this.CreateLogger(APPLICATION_NAME, "ApplicationAppender", logFolderPath + "application.Log", layout);
                this.localLog = this.CreateLogger(LOCAL_NAME, "LocalAppender", logFolderPath + "slaLocal.Log", layout);
            }
            catch
            { }
        }

        public void WriteApplicationLog(LogTypeEnum logType, string message)
        {
            applicationLog.WriteLog(logType, message);
        }

        /// <summary>
        /// Unlike the other exception methods, this passes the exception object itself, so log4net
        /// formats it.
        /// </summary>
        public void WriteApplicationLog(Exception e, string message = null)
        {
            applicationLog.Error(message, e);
        }

        /// <summary>
        /// The flag picks the local file or the user log, which falls back to the application log.
        /// </summary>
        public void WriteLog(bool isLocal, LogTypeEnum logType, string message)
        {
            if (isLocal)
            {
                this.WriteLocalLog(logType, message);
            }
            else
            {
                this.WriteRemoteUserLog(logType, message);
            }

        }

        public void WriteLog(bool isLocal, Exception e, string otherMessage = "")
        {
            if (isLocal)
            {
                this.WriteLocalLog(e, otherMessage);
            }
            else
            {
                WriteRemoteUserLog(e, otherMessage);
            }
        }

        public void WriteLocalLog(LogTypeEnum logType, string message)
        {
            localLog.WriteLog(logType, message);
        }

        public void WriteLocalLog(Exception e, string otherMessage = "")
        {
            // GetErrorInfo is only built when the Error level is enabled.
            if (localLog.IsErrorEnabled)
            {
                string contents = GetErrorInfo(e, otherMessage);
                localLog.Error(contents);
            }
        }

        public void WriteRemoteUserLog(LogTypeEnum logType, string message)
        {
            if (userLog != null)
            {
                userLog.WriteLog(logType, message);
            }
            else
            {
                applicationLog.WriteLog(logType, message);
            }
        }

        public void WriteRemoteUserLog(Exception e, string otherMessage = "")
        {
            string contents = GetErrorInfo(e, otherMessage);
            // The user log is used only when it exists and accepts errors; otherwise the text goes
            // to the application log.
            if (userLog != null && userLog.IsErrorEnabled)
            {
                userLog.Error(contents);
            }
            else
            {
                applicationLog.Error(contents);
            }
        }

        public void WriteRemoteDebugLog(LogTypeEnum logType, string message)
        {
        }

        public void CreateUserLogFile(string username)
        {
            try
            {
                // Rebuilds only when no user log exists or the first appender is not this user's;
                // a user seen earlier gets their existing repository back.
                if (userLog == null || (userLog.Logger.Repository.GetAppenders()[0] is RollingFileAppender appender && appender.Name != "UserAppender_" + username))
                {
                    // For username "op1" this gives repository UserRepository_op1, appender
                    // UserAppender_op1 and file op1.Log in the log folder.
                    string repositoryName = "UserRepository_" + username;
                    string appenderName = "UserAppender_" + username;
                    this.userLog = this.CreateLogger(repositoryName, appenderName, logFolderPath + username + ".Log", layout);
                }
            }
            catch { }

        }

        #region Static Methods
        public static string GetErrorInfo(Exception e, string otherMessage = "")
        {
            // Custom exceptions supply their whole text, so otherMessage is dropped for them.
            if(e is ICustomException customException)
            {
                return customException.GetOutputMessage();
            }

            // otherMessage comes before the exception message on one line; when there is no inner
            // exception, "None" is printed.
            return $"Exception Type: {e.GetType()}\n" +
                                 $"Message: {otherMessage} {e.Message}\n" +
                              $"Source: {e.Source}\n" +
                              $"Stack Trace: {e.StackTrace}\n" +
                              $"Inner Exception: {e.InnerException?.ToString() ?? "None"}";
        }

        #endregion Static Methods
    }
}
