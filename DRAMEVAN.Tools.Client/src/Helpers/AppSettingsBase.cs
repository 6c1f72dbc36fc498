using System.IO;
using System.Reflection;

using Microsoft.Win32;

using DRAMEVAN.Tools.Common.Helpers;


namespace DRAMEVAN.Tools.Client.Helpers
{
	/// <summary>
	/// Settings of a program, kept in the current user's registry under AppRegPath, one subkey a
	/// section. A program derives its settings from this class and sets Global.
	/// </summary>
	public class AppSettingsBase
	{
		public static AppSettingsBase Global;

		/// <summary>
		/// Software\ and the entry assembly's name with its dots as key levels: a program
		/// "Company.Product.exe" keeps its settings under Software\Company\Product.
		/// </summary>
		public static string AppRegPath = @"Software\" + Path.GetFileNameWithoutExtension(
			(Assembly.GetEntryAssembly() ?? typeof(AppSettingsBase).Assembly).CodeBase).Replace('.', '\\');

		public readonly MainWindowSettings MainWindow = new MainWindowSettings();

		public void Load()
		{
			DoLoad();
		}

		public void Save()
		{
			DoSave();
		}

		protected virtual void DoLoad()
		{
			MainWindow.Load();
		}

		protected virtual void DoSave()
		{
			MainWindow.Save();
		}

		/// <summary>
		/// One section of the settings: the subkey section under appRegPath.
		/// </summary>
		public class BaseSettings
		{
			private readonly string _keyPath;

			public BaseSettings(string appRegPath, string section)
			{
				_keyPath = appRegPath + @"\" + section;
			}

			/// <summary>
			/// Without the subkey DoLoad gives each field its fallback, as for a missing value; nothing is written.
			/// </summary>
			public void Load()
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_keyPath, false))
				{
					DoLoad(key);
				}
			}

			public void Save()
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_keyPath))
				{
					DoSave(key);
				}
			}

			protected virtual void DoLoad(RegistryKey key)
			{
			}

			protected virtual void DoSave(RegistryKey key)
			{
			}
		}

		/// <summary>
		/// The last login entered and the skin of the main window.
		/// </summary>
		public class MainWindowSettings : BaseSettings
		{
			public string Login = string.Empty;
			public string SkinName = string.Empty;

			public MainWindowSettings() : base(AppRegPath, "MainWindow")
			{
			}

			protected override void DoLoad(RegistryKey key)
			{
				Login = RegHelper.GetRegValue(key, "Login", Login);
				SkinName = RegHelper.GetRegValue(key, "SkinName", SkinName);
			}

			protected override void DoSave(RegistryKey key)
			{
				RegHelper.SetRegValue(key, "Login", Login);
				RegHelper.SetRegValue(key, "SkinName", SkinName);
			}
		}
	}
}
