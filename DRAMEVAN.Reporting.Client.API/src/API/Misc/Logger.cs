/*
 * Gives each area of the client its own named log4net logger: application, services,
 * communication, requests and their children, local and stored files, messages, users,
 * certificates and user info. All loggers are fetched once in the static constructor, which then
 * configures log4net, so the first access to any property does both. The properties only return
 * the cached instances.
 */
using log4net;
using log4net.Config;

namespace DRAMEVAN.Reporting.Client.API.Misc
{
    public static class Logger
    {
        static Logger()
        {
            _application = LogManager.GetLogger("Application");
            _services = LogManager.GetLogger("Services");
            _communication = LogManager.GetLogger("Communication");
            // The Requests property returns this logger, which log4net knows by the name
            // "Requests".
            _request = LogManager.GetLogger("Requests");
            _requestChild = LogManager.GetLogger("RequestsChild");
            _localFiles = LogManager.GetLogger("LocalFiles");
            _messages = LogManager.GetLogger("Messages");
            _storeFiles = LogManager.GetLogger("StoreFiles");
            _users = LogManager.GetLogger("Users");
            _certificates = LogManager.GetLogger("Certificates");
            _userInfo = LogManager.GetLogger("UserInfo");

            // Configure with no arguments reads the log4net section of the application
            // configuration file. The loggers fetched above belong to the same repository, so they
            // use these appenders once configuration completes.
            XmlConfigurator.Configure();
        }

        private static ILog _application;

        private static ILog _services;

        private static ILog _communication;

        private static ILog _request;

        private static ILog _requestChild;

        private static ILog _localFiles;

        private static ILog _messages;

        private static ILog _storeFiles;

        private static ILog _users;

        private static ILog _certificates;

        private static ILog _userInfo;

        public static ILog Application
        {
            get { return _application; }
        }

        public static ILog Requests
        {
            get { return _request; }
        }

        public static ILog RequestsChild
        {
            get { return _requestChild; }
        }

        public static ILog LocalFiles
        {
            get { return _localFiles; }
        }

        public static ILog Messages
        {
            get { return _messages; }
        }

        public static ILog StoreFiles
        {
            get { return _storeFiles; }
        }

        public static ILog Users
        {
            get { return _users; }
        }

        public static ILog Services
        {
            get { return _services; }
        }

        public static ILog Certificates
        {
            get { return _certificates; }
        }

        public static ILog UserInfo
        {
            get { return _userInfo; }
        }

        public static ILog Communication
        {
            get { return _communication; }
        }
    }
}
