/*
 * Builds a ThreadSafeDataLayer over a per-login Firebird database file under the application data
 * folder, with the certificate and setting classes registered in its schema. It also exposes one
 * lazily created shared Data instance. The path comes from the entry assembly's company and
 * product names, and an unreadable database file is replaced by a fresh one.
 */
using System;
using System.IO;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.API
{
	public class DataSystem
	{
		public DataSystem()
		{
		}

		private readonly object _lock = new object();

		private static Data _global;

		/// <summary>
		/// Created on first read and reused on every later read.
		/// </summary>
		internal static Data Global
		{
			get
			{
				if (_global != null) return _global;
				return _global = new Data();
			}
		}

		private ThreadSafeDataLayer _dataLayer;

		private string _MakeDbPath(string login)
		{
			var path = AppSettings.AppDataPath;
			var asm = new DramevanAssemblyInfo(Assembly.GetEntryAssembly());
			// For example, login "ivan" gives
			// AppDataPath\Company\Product\Settings\ivan_system.mdb, with invalid path characters
			// replaced in the company and product names only.
			return path + "\\" + Utils.ReplaceInvalidPathChars(asm.Company) + "\\" + Utils.ReplaceInvalidPathChars(asm.Product) + "\\Settings\\" + login + "_system.mdb";
		}

		private void _CreateDataLayer(string login)
		{
			// Makes concurrent calls build and assign _dataLayer one after another.
			lock (_lock)
			{
				var dbPath = _MakeDbPath(login);
				// The folder must exist before auto-creation can write the database file into it.
				if (!Directory.Exists(Path.GetDirectoryName(dbPath)))
					Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
				var connectionString = FirebirdConnectionProvider.GetConnectionString("SYSDBA", "SYSDBA", dbPath);
				XPDictionary dict = new ReflectionDictionary();
				// Registers metadata for both persistent classes in the dictionary before the
				// layer is built on it.
				dict.GetDataStoreSchema(typeof(CertificateInfo), typeof(SystemSetting));
				var connectionProvider = _CreateConnectionProvider(connectionString, dbPath);
				_dataLayer = new ThreadSafeDataLayer(dict, connectionProvider);
			}
		}

		private IDataStore _CreateConnectionProvider(string connectionString, string dbPath)
		{
			IDataStore IDS;
			try
			{
				IDS = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema);
			}
			catch (UnableToOpenDatabaseException)
			{
				File.Delete(dbPath);
				IDS = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema);
			}
			if (IDS == null)
				throw new Exception("Не удалось подключиться к хранилищу системных данных");
			return IDS;
		}
	}
}
