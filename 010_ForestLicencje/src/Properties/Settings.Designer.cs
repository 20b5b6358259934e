namespace Forest.Licencje.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://ws.insert.com.pl/insmail/1.0")]
        public string LicencjeForest_pl_com_insert_ws_RegistrationVerifierService {
            get {
                return ((string)(this["LicencjeForest_pl_com_insert_ws_RegistrationVerifierService"]));
            }
            set {
                this["LicencjeForest_pl_com_insert_ws_RegistrationVerifierService"] = value;
            }
        }
        
        /// <summary>
        /// Adres serwera licencji (aktywacja online, usługa rejestracji rozszerzeń, raporty
        /// programów). Domyślnie zastępczy serwer licencji na tym komputerze.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8731/licencje/")]
        public string AdresSerweraLicencji {
            get {
                return ((string)(this["AdresSerweraLicencji"]));
            }
            set {
                this["AdresSerweraLicencji"] = value;
            }
        }
    }
}
