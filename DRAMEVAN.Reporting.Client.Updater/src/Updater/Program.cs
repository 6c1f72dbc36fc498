/*
 * Starts the updater: command-line arguments fill AppSettings.Global with a session key and, given
 * four or more, alternate-server settings; the update info is then loaded, and the main form opens
 * with the current update only if loading succeeds.
 */
using System;
using System.Windows.Forms;

using DRAMEVAN.Reporting.Client.Forms.Updater;
using DRAMEVAN.Reporting.Client.Updater.DataSource;
using DRAMEVAN.Reporting.Client.Updater.Misc;

namespace DRAMEVAN.Reporting.Client.Updater
{
	internal static class Program
	{
		/// <summary>
		/// Точка входа. Параметры командной строки (их передаёт клиентское приложение):
		/// ключ сессии [использовать резервный сервер, использовать basicHttpBinding, адрес резервного сервера].
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			if (args.Length > 0)
			{
				// new Guid throws when the first argument is not a valid GUID.
				AppSettings.Global.SessionKey = new Guid(args[0]);
			}
			// With two or three arguments, the alternate-server values are ignored.
			if (args.Length > 3)
			{
				AppSettings.Global.AlternateServerSettingsTraits.UseAlternate = Boolean.Parse(args[1]);
				AppSettings.Global.AlternateServerSettingsTraits.UseBasicHttpBinding = Boolean.Parse(args[2]);
				AppSettings.Global.AlternateServerSettingsTraits.Address = args[3];
			}

			var info = new AppUpdateInfo();
			// On failure the program ends without creating MainForm.
			if (!info.Load())
				return;

			var form = new MainForm();
			form.Init(info.CurUpdate);
			Application.Run(form);
		}
	}
}
