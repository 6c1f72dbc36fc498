using log4net;

namespace DRAMEVAN.Reporting.Client.Updater.Misc
{
	/// <summary>
	/// Класс статический обертывающий запись в журнал приложения.
	/// </summary>
	internal static class Logger
	{
		//обертка приложения
		private static ILog _application;

		//обертка служб
		private static ILog _services;

		static Logger()
		{
			//обертка приложения
			_application = LogManager.GetLogger("Application");

			//обертка служб
			_services = LogManager.GetLogger("Services");

			// Configure reads the log4net section from the application config. Loggers obtained
			// above still follow it, because configuration applies to their repository.
			log4net.Config.XmlConfigurator.Configure(); 
		}
		
		/// <summary>
		/// Обертка приложения.
		/// </summary>
		public static ILog Application
		{
			get { return _application; }
		}

		/// <summary>
		/// Обертка служб.
		/// </summary>
		public static ILog Services
		{
			get { return _services; }
		}
	}
}
