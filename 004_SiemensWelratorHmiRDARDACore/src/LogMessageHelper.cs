/*
 * Writes user-facing log messages to either a fixed local file or a file named after a username,
 * and reads those files back as display entries. A single instance, created on first access to
 * Instance, builds the local logger in its private constructor. The user logger stays null until
 * CreateUserMessageFile succeeds for some username. Each write turns the message into an entry
 * with GetLog, enqueues it on LogMessageQueue, writes its text through the chosen logger and, if
 * asked, forwards a fuller text to LogFileHelper. GetLogMessage parses tab-separated lines from a
 * file, newest first.
 */
using log4net;
using log4net.Appender;
using log4net.Layout;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public class LogMessageHelper : LogHelper
    {
        private static LogMessageHelper instance = null;
        private readonly ILog localMessage;
        private ILog userMessage;
        /// <summary>
        /// The folder path ends with a separator, so file names are joined to it by plain string
        /// concatenation in the constructor and in CreateUserMessageFile.
        /// </summary>
        private static readonly string logFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Siemens\\SMART LINE Assistant\\");
        private static readonly string LOCAL_MESSAGE_NAME = "LocalMessageRepository";
        private readonly PatternLayout layout;
        /// <summary>
        /// Looks up strings in the resources named after the ApplicationLog type; GetLogMessage
        /// uses it for the DATE_TIME_FORMAT pattern.
        /// </summary>
        private ResourceManager resourceManager = new ResourceManager(typeof(ApplicationLog).FullName, typeof(ApplicationLog).Assembly);
        /// <summary>
        /// Set only when the user logger's first appender is a RollingFileAppender, and null until
        /// then.
        /// </summary>
        private string remotePath;
        private string localPath;
        public static LogMessageHelper Instance
        {
            get
            {
                // The instance is built on first access and the same object is returned on every
                // later call.
                if (instance == null)
                {
                    instance = new LogMessageHelper();
                }
                return LogMessageHelper.instance;
            }
        }
        public string RemotePath
        {
            get
            {
                return remotePath;
            }
        }
        public string LocalPath
        {
            get
            {
                return localPath;
            }
        }
        private LogMessageHelper()
        {
            // The pattern writes only the message text and a newline, so each file line holds
            // exactly what GetLog's entry produced, which GetLogMessage later splits on tabs.
            layout = new PatternLayout("%message%newline");
            try
            {
                // localPath is assigned only after CreateLogger returns, so if logger creation
                // throws, localPath stays null.
                localMessage = CreateLogger(LOCAL_MESSAGE_NAME, "LocalMessageAppender", logFolderPath + "slaLocalMessage.txt", layout);
                localPath = logFolderPath + "slaLocalMessage.txt";
                System.IO.File.ReadAllLines(localPath);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 写入LogMessage
        /// </summary>
        /// <param name="isLocal"></param>
        /// <param name="logType"></param>
        /// <param name="message"></param>
        /// <param name="log"></param>
        /// <param name="recordToLog"></param>
        public void WriteMessage(bool isLocal, LogTypeEnum logType, string message, string log = "", bool recordToLog = true)
        {
            // Local messages go to the fixed local file and the local log; everything else goes to
            // the current user's file and log.
            if (isLocal)
            {
                WriteLocalMessage(logType, message, log, recordToLog);
                return;
            }
            WriteRemoteUserMessage(logType, message, log, recordToLog);
        }

        /// <summary>
        /// 写入LogMessage
        /// </summary>
        /// <param name="isLocal"></param>
        /// <param name="e"></param>
        /// <param name="recordToLog"></param>
        public void WriteMessage(bool isLocal, Exception e, bool recordToLog = true)
        {
            if (isLocal)
            {
                WriteLocalMessage(e, recordToLog);
                return;
            }
            WriteRemoteUserMessage(e, recordToLog);
        }

        /// <summary>
        /// 写入本地LogMessage
        /// </summary>
        /// <param name="logType"></param>
        /// <param name="message"></param>
        /// <param name="log"></param>
        /// <param name="recordToLog"></param>
        public void WriteLocalMessage(LogTypeEnum logType, string message, string log = "", bool recordToLog = true)
        {
            // Any exception, including one from LogFileHelper, is swallowed here, so callers never
            // see a failed write and the entry may already sit in the queue.
            try
            {
                // The same entry object is enqueued and, as text, written to the file, so the
                // queue and the file hold matching content.
                var logInfo = localMessage.GetLog(logType, message);
                //将logInfo放到queue中
                LogMessageQueue.EnqueueLog(logInfo);
                localMessage.Info(logInfo.ToString());
                if (recordToLog)
                {
                    // An empty log falls back to the message; for example, message "Disk full"
                    // with log "" writes "Disk full" to the log file.
                    log = !string.IsNullOrEmpty(log) ? log : message;
                    LogFileHelper.Instance.WriteLocalLog(logType, log);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 写入本地LogMessage
        /// </summary>
        /// <param name="e"></param>
        /// <param name="recordToLog"></param>
        public void WriteLocalMessage(Exception e, bool recordToLog = true)
        {
            // The short e.Message goes to the message file, while the detailed text from
            // GetErrorInfo goes to the log file when recordToLog is true.
            WriteLocalMessage(LogTypeEnum.Error, e.Message, LogFileHelper.GetErrorInfo(e, ""), recordToLog);
        }

        /// <summary>
        /// 写入远程LogMessage
        /// </summary>
        /// <param name="logType"></param>
        /// <param name="message"></param>
        /// <param name="log"></param>
        /// <param name="recordToLog"></param>
        public void WriteRemoteUserMessage(LogTypeEnum logType, string message, string log = "", bool recordToLog = true)
        {
            try
            {
                // Uses whichever logger the most recent successful CreateUserMessageFile call set
                // up.
                var logInfo = userMessage.GetLog(logType, message);
                //将logInfo放到queue中
                LogMessageQueue.EnqueueLog(logInfo);
                userMessage.Info(logInfo.ToString());
                if (recordToLog)
                {
                    log = !string.IsNullOrEmpty(log) ? log : message;
                    //写入WriteRemoteUserLog 
                    LogFileHelper.Instance.WriteRemoteUserLog(logType, log);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 写入远程LogMessage
        /// </summary>
        /// <param name="e"></param>
        /// <param name="recordToLog"></param>
        public void WriteRemoteUserMessage(Exception e, bool recordToLog = true)
        {
            WriteRemoteUserMessage(LogTypeEnum.Error, e.Message, LogFileHelper.GetErrorInfo(e, ""), recordToLog);
        }

        /// <summary>
        /// 创建user message 日志文件
        /// </summary>
        /// <param name="username"></param>
        public void CreateUserMessageFile(string username)
        {
            if (userMessage != null)
            {
                // Only the first appender of the logger's repository is checked.
                var userMessageRollingFileAppender = userMessage.Logger.Repository.GetAppenders()[0] as RollingFileAppender;
                // Only a current file named after username keeps the current logger. A
                // non-rolling appender also keeps it.
                if (userMessageRollingFileAppender == null || Path.GetFileNameWithoutExtension(userMessageRollingFileAppender.File) == username)
                {
                    return;
                }
            }
            try
            {
                // Logger and appender names include the username, so each username gets its own
                // pair of names.
                var loggerName = "UserMessageRepository_" + username;
                var loggerAppenderName = "UserMessageAppender_" + username;
                // userMessage is replaced only if CreateLogger returns; on an exception the
                // previous logger and remotePath stay in place.
                userMessage = CreateLogger(loggerName, loggerAppenderName, logFolderPath + username + ".txt", layout);
                var userMessageRollingFileAppender = userMessage.Logger.Repository.GetAppenders()[0] as RollingFileAppender;
                if (userMessageRollingFileAppender != null)
                {
                    remotePath = userMessageRollingFileAppender.File;
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 获取监控日志信息
        /// </summary>
        /// <param name="logMessageName"></param>
        /// <returns></returns>
        public List<ApplicationLog> GetLogMessage(string logMessageName)
        {
            var logMessageList = new List<ApplicationLog>();
            try
            {
                // The whole file is read at once; a missing or unreadable file lands in the catch
                // below and yields an empty list.
                string[] lines = File.ReadAllLines(logMessageName);
                if (lines == null || lines.Count() == 0)
                {
                    return logMessageList;
                }
                foreach (var line in lines.Reverse().ToList().Take(200).ToList())
                {
                    // Empty fields are dropped, so a line with a blank field or an extra tab does
                    // not give exactly three parts and is skipped.
                    var fields = line.Split('\t', StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length == 3)
                    {
                        var logTime = fields[0];
                        // If the time text does not parse, the raw text is kept unchanged as
                        // LogTime.
                        if (DateTime.TryParse(fields[0], out var dateTime))
                        {
                            logTime = dateTime.ToString(resourceManager.GetString("DATE_TIME_FORMAT"));
                        }

                        logMessageList.Add(new ApplicationLog
                        {
                            LogTime = logTime,
                            LogSeverity = fields[1],
                            LogMessage = fields[2]
                        });
                    }
                }

                return logMessageList;
            }
            catch (Exception e)
            {
                // The error is sent to the local log only when the path equals localPath exactly;
                // any other path, or a null localPath, sends it to the user log.
                if (logMessageName.Equals(localPath))
                {
                    LogFileHelper.Instance.WriteLocalLog(e, "");
                }
                else
                {
                    LogFileHelper.Instance.WriteRemoteUserLog(e, "");
                }
                return logMessageList;
            }
        }

        /// <summary>
        /// 获取异常信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetMessageInfo(Exception e)
        {
            // Returns only the exception's own message, without inner exceptions or the stack
            // trace.
            return e.Message;
        }
    }
}
