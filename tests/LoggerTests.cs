/*
 * Checks that an error logged through the shared logger reaches the log file in the application
 * data folder with its exception, using a fresh marker so that only this run's entry can match.
 */
using System;
using System.IO;
using CytoDetectViewer.common;
using Xunit;

namespace CytoDetectViewer.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void ErrorIsWrittenWithItsExceptionToTheLogFile()
        {
            string marker = Guid.NewGuid().ToString("N");
            Logger.Instance.Error("failed " + marker, new InvalidOperationException("cause " + marker));

            string log;
            // FileShare.ReadWrite lets the file open even if the logger still holds it open for
            // writing.
            using (var stream = new FileStream(Path.Combine(Globals.AppDataFolder, "CytoDetectViewer.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                log = reader.ReadToEnd();
            }
            Assert.Contains("ERROR failed " + marker, log);
            Assert.Contains("System.InvalidOperationException: cause " + marker, log);
        }
    }
}
