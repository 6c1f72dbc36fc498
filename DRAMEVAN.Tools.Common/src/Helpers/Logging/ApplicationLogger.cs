using System;
using log4net;

namespace DRAMEVAN.Tools.Common.Helpers.Logging
{
    /// <summary>
    /// Writes to the program's log4net logger named "Application"; the program configures
    /// log4net from its config file.
    /// </summary>
    public static class ApplicationLogger
    {
        private static readonly ILog _log = LogManager.GetLogger("Application");

        public static void Error(string message)
        {
            _log.Error(message);
        }

        public static void Error(Exception ex)
        {
            _log.Error(Errors.FormatError(ex));
        }

        public static void Fatal(string message)
        {
            _log.Fatal(message);
        }

        public static void Info(string message)
        {
            _log.Info(message);
        }

        public static void Debug(string message)
        {
            _log.Debug(message);
        }
    }
}
