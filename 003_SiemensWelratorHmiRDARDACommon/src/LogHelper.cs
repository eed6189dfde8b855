/*
 * Builds or reuses a named log4net repository that writes through one size-rolling file appender,
 * and returns a logger from it.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;
using System;
using System.Linq;

namespace Siemens.Welrator.Hmi.RDA.RDACommon
{
    public class LogHelper
    {
        public ILog CreateLogger(string repositoryName, string appenderName, string fileName, PatternLayout layout)
        {
            // Because the lookup is by name, a repeated call with the same repository name returns
            // the existing setup, and the file name and layout passed that time are not applied.
            ILoggerRepository repository = LogManager.GetAllRepositories().FirstOrDefault(x => x.Name.Equals(repositoryName));
            if (repository == null)
            {
                repository = LogManager.CreateRepository(repositoryName);
                //create Appender
                RollingFileAppender appender = new RollingFileAppender()
                {
                    Name = appenderName,
                    Layout = layout,
                    File = fileName,
                    AppendToFile = true,
                    RollingStyle = RollingFileAppender.RollingMode.Size,
                    MaxSizeRollBackups = 5,
                    MaximumFileSize = "5MB",
                    LockingModel = new FileAppender.MinimalLock()
                };
                // The appender must be activated after its properties are set for the file
                // settings to take effect.
                appender.ActivateOptions();
                // The file rolls at 5MB and keeps five backups; MinimalLock holds the file open
                // only during each write.
                BasicConfigurator.Configure(repository, new IAppender[]
                {
                    appender
                });
            }
            // The appender name is reused as the logger name.
            return LogManager.GetLogger(repository.Name, appenderName);
        }
    }
}
