namespace DRAMEVAN.Tools.Crypto.API.Properties {
    
    
    /// <summary>
    /// Represents a strongly typed wrapper class for all settings
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://pki.sertum-pro.ru/tsp/tsp.srf")]
        public string TSP_SERVER_URL {
            get {
                return ((string)(this["TSP_SERVER_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://pki.sertum-pro.ru/ocsp/ocsp.srf")]
        public string OCSP_SERVER_URL {
            get {
                return ((string)(this["OCSP_SERVER_URL"]));
            }
        }
    }
}
