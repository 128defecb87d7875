/*
 * Gives the program one shared log: the static Instance is built once, and its constructor wires a
 * log4net file appender into this assembly's log repository. Info, Warn and Error pass their
 * messages straight to the resulting ILog.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace CytoDetectViewer.common
{
    /// <summary>
    /// The program's one log, written by log4net to CytoDetectViewer.log in the data folder.
    /// </summary>
    public sealed class Logger
    {
        public static readonly Logger Instance = new Logger();

        private readonly ILog log;

        private Logger()
        {
            var layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
            // log4net layouts and appenders apply their settings only after ActivateOptions, so
            // both calls come before Configure.
            layout.ActivateOptions();
            // AppendToFile keeps the entries of earlier runs instead of starting the file over.
            var appender = new FileAppender
            {
                File = Path.Combine(Globals.AppDataFolder, "CytoDetectViewer.log"),
                AppendToFile = true,
                Encoding = System.Text.Encoding.UTF8,
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Logger).Assembly), appender);
            log = LogManager.GetLogger(typeof(Logger));
        }

        public void Info(string message)
        {
            log.Info(message);
        }

        public void Warn(string message)
        {
            log.Warn(message);
        }

        public void Error(string message)
        {
            log.Error(message);
        }

        public void Error(string message, Exception exception)
        {
            log.Error(message, exception);
        }
    }
}
