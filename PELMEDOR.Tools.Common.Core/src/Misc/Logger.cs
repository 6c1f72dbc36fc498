/*
 * Holds log4net loggers for separate areas (application, communication, database, IO, internal) in
 * static fields exposed through read-only properties, with Configure loading the log4net settings.
 */
using System;
using System.IO;

using log4net;
using log4net.Config;

namespace PELMEDOR.Tools.Common.Core.Misc
{
    public static class Logger
	{
		static ILog _application;

		public static void Configure(string filePath)
		{
			try
			{
				// If the file cannot be used for any reason, the catch falls back to log4net's
				// parameterless setup, which reads the application configuration file.
				XmlConfigurator.Configure(new FileInfo(filePath));
			}
			catch (Exception)
			{
				XmlConfigurator.Configure();
			}
		}

		public static ILog Application
		{
			get { return _application; }
		}
		static ILog _communication;
		public static ILog Communication
		{
			get { return _communication; }
		}
		static ILog _db;
		public static ILog DB
		{
			get { return _db; }
		}
		static ILog _io;
		public static ILog IO
		{
			get { return _io; }
		}
		static ILog _internal;
		public static ILog Internal
		{
			get { return _internal; }
		}
	}
}
