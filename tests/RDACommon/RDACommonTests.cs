using System;
using System.IO;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Xunit;

namespace Tests.RDACommon
{
    public class LogFileHelperTests
    {
        private static string LogFile(string name)
        {
            // The same folder LogFileHelper builds; MONO_IOMAP maps its backslashes.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Siemens\SMART LINE Assistant\") + name;
        }

        [Fact]
        public void ApplicationLocalAndUserLogsGoToTheirFiles()
        {
            string mark = Guid.NewGuid().ToString("N");
            LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Warning, "app " + mark);
            LogFileHelper.Instance.WriteLog(true, LogTypeEnum.Error, "local " + mark);
            // Before a user log exists, remote messages fall back to the application log.
            LogFileHelper.Instance.WriteLog(false, LogTypeEnum.Info, "early " + mark);
            LogFileHelper.Instance.CreateUserLogFile("tester");
            LogFileHelper.Instance.WriteLog(false, new InvalidOperationException("boom " + mark), "ctx");

            string app = File.ReadAllText(LogFile("application.Log"));
            string local = File.ReadAllText(LogFile("slaLocal.Log"));
            string user = File.ReadAllText(LogFile("tester.Log"));
            Assert.Contains("WARN  app " + mark, app);
            Assert.Contains("INFO  early " + mark, app);
            Assert.Contains("ERROR local " + mark, local);
            Assert.Contains("Message: ctx boom " + mark, user);
            Assert.DoesNotContain("local " + mark, app);
        }
    }

    public class HashEncryptionHelperTests
    {
        [Fact]
        public void Sha512GivesTheKnownDigestAndRefusesEmptyText()
        {
            Assert.Equal("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f",
                HashEncryptionHelper.SHA_512("abc"));
            Assert.Throws<ArgumentNullException>(() => HashEncryptionHelper.SHA_512(""));
        }
    }
}
