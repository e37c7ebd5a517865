namespace com.cydalix.config.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\inetpub\\wwwroot\\wss\\VirtualDirectories\\")]
        public string DefaultSharePointPath {
            get {
                return ((string)(this["DefaultSharePointPath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Program Files\\Common Files\\Microsoft Shared\\Web Server Extensions\\16\\WebS" +
            "ervices\\SecurityToken\\")]
        public string DefaultSecurityTokenPath {
            get {
                return ((string)(this["DefaultSecurityTokenPath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System.Web.Security.ActiveDirectoryMembershipProvider, System.Web, Version=2.0.0.0" +
            ", Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string ProviderStrongName {
            get {
                return ((string)(this["ProviderStrongName"]));
            }
        }
    }
}
