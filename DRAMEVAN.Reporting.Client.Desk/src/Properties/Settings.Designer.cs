namespace DRAMEVAN.Reporting.Client.Desk.Properties
{
    /// <summary>
    /// Application settings of the desk program (Settings.settings); the values can be changed in the
    /// program's .exe.config (section applicationSettings), otherwise the defaults below apply.
    /// The ESIA addresses point at the sign-in page of the server stand-in on this machine.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Показывать на странице входа кнопку входа через ЕСИА.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AllowEsiaLogin
        {
            get { return ((bool)(this["AllowEsiaLogin"])); }
        }

        /// <summary>Входить также на резервную платформу и предлагать отправку через нее.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseReservePlatform
        {
            get { return ((bool)(this["UseReservePlatform"])); }
        }

        /// <summary>Адрес страницы входа ЕСИА.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8080/smaservices/esia/login")]
        public string EsiaLoginAddress
        {
            get { return ((string)(this["EsiaLoginAddress"])); }
        }

        /// <summary>Адрес возврата ЕСИА: текст загруженной по нему страницы - ключ входа.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8080/smaservices/esia/callback")]
        public string EsiaCallBackAddress
        {
            get { return ((string)(this["EsiaCallBackAddress"])); }
        }

        /// <summary>Логин пользователя службы поддержки на системном сервере.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("support")]
        public string SupportUserLogin
        {
            get { return ((string)(this["SupportUserLogin"])); }
        }

        /// <summary>Проверять свойства всех книг Excel средствами Excel.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseExcelFileVeryfication
        {
            get { return ((bool)(this["UseExcelFileVeryfication"])); }
        }
    }
}
