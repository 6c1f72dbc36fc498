using log4net;
using log4net.Config;
using System;
using System.IO;

namespace RENMENO.Tools4.Common.Core.Misc
{
    public static class Logger
    {
        /// <summary>
        /// Logger names are fixed; the log4net configuration must use these names to route each
        /// category.
        /// </summary>
        private static readonly ILog _application = LogManager.GetLogger("APP");
        private static readonly ILog _communication = LogManager.GetLogger("COMM");
        private static readonly ILog _db = LogManager.GetLogger("DB");
        private static readonly ILog _io = LogManager.GetLogger("IO");
        private static readonly ILog _internal = LogManager.GetLogger("INT");

        /// <summary>
        /// Uses the application config file only when log4net has not been configured yet, so an
        /// earlier explicit setup is kept.
        /// </summary>
        static Logger()
        {
            if (!LogManager.GetRepository().Configured)
                XmlConfigurator.Configure();
        }

        /// <summary>
        /// Configures the system using the specified file path
        /// </summary>
        public static void Configure(string filePath)
        {
            // A missing or unreadable file falls back to the application config rather than
            // leaving logging unconfigured.
            try
            {
                var info = new FileInfo(filePath);
                XmlConfigurator.Configure(info);
            }
            catch (Exception)
            {
                XmlConfigurator.Configure();
            }
        }

        #region Properties

        /// <summary>
        /// password changed, config settings, shutdown/startup, service name changed to run
        /// </summary>
        public static ILog Application
        {
            get { return _application; }
        }

        /// <summary>
        /// ip packages, data size, html status code, encryption/decryption, notifications
        /// </summary>
        public static ILog Communication
        {
            get { return _communication; }
        }

        /// <summary>
        /// executed sql statements, sql errors, etc
        /// </summary>
        public static ILog DB
        {
            get { return _db; }
        }

        /// <summary>
        /// file accesses, compression/decompression, moving/deleting files, loading macros, file access success/failed
        /// </summary>
        public static ILog IO
        {
            get { return _io; }
        }

        /// <summary>
        /// developer use only
        /// </summary>
        public static ILog Internal
        {
            get { return _internal; }
        }

        #endregion
    }
}
