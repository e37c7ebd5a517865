using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;

namespace com.cydalix.client
{
    /// <summary>
    /// Settings for the Swivel server, the filter and the login pages. The same values are kept in
    /// the storage file in <see cref="CommonDataPath"/>, in the appSettings of each application's
    /// web.config and in the PINsafeSP share of a master server, all under the same key names.
    /// </summary>
    public class SwivelSettings
    {
        /// <summary>
        /// How usernames are presented to the Swivel server.
        /// </summary>
        public enum UsernameTypes
        {
            Standard
        }

        private const string STORAGE_FILE = "SwivelSettings.data";
        private const string DATA_FOLDER = "PINsafeSP";
        private const string SHARE_NAME = "PINsafeSP";

        /// <summary>
        /// Every key is written with this prefix, so the settings can be told apart from the other
        /// appSettings of a web.config and removed again.
        /// </summary>
        private const string KEY_PREFIX = "PINsafe.";
        private const string APP_SETTINGS = "appSettings";
        private const string ADD = "add";
        private const string KEY_ATTR = "key";
        private const string VALUE_ATTR = "value";

        private const string SERVER = "Server";
        private const string PORT = "Port";
        private const string CONTEXT = "Context";
        private const string SECRET = "Secret";
        private const string SSL = "Ssl";
        private const string ACCEPT_SELF_SIGNED = "AcceptSelfSigned";
        private const string ENABLE_TLS1 = "EnableTls1";
        private const string ENABLE_TLS11 = "EnableTls11";
        private const string COOKIE_SECRET = "CookieSecret";
        private const string IDLE_TIME_SECS = "IdleTimeSecs";
        private const string ALLOW_NON_SWIVEL_USERS = "AllowNonSwivelUsers";
        private const string UNKNOWN_REDIRECT_URL = "UnknownRedirectUrl";
        private const string IGNORE_DOMAIN_PREFIX = "IgnoreDomainPrefix";
        private const string IGNORE_DOMAIN_SUFFIX = "IgnoreDomainSuffix";
        private const string SHOW_TURING = "ShowTURing";
        private const string SHOW_MESSAGE = "ShowMessage";
        private const string LOGGING_LEVEL = "LoggingLevel";
        private const string FILTER_ENABLED = "FilterEnabled";
        private const string AUTHENTICATION_DOMAIN = "AuthenticationDomain";
        private const string LOGON_URL = "LogonUrl";
        private const string LOGOFF_URL = "LogoffUrl";
        private const string CHANGE_PIN_URL = "ChangePinUrl";
        private const string CHANGE_PASSWORD_URL = "ChangePasswordUrl";
        private const string AUTH_URL = "AuthUrl";
        private const string WEB_APPLICATION = "WebApplication";
        private const string REDIRECT_URL = "RedirectUrl";
        private const string EXCLUDED_PATHS = "ExcludedPaths";
        private const string USERNAME_TYPE = "UsernameType";
        private const string MEMBERSHIP_PROVIDER = "MembershipProvider";
        private const string MANAGE_AD_PASSWORDS = "ManageADPasswords";
        private const string USER_ACCOUNT = "UserAccount";
        private const string USER_PASSWORD = "UserPassword";
        private const string RESET_PIN_ENABLED = "ResetPinEnabled";
        private const string RESET_PASSWORD_ENABLED = "ResetPasswordEnabled";
        private const string INSTALL_FOLDER = "InstallFolder";
        private const string INITIALIZED = "Initialized";

        /// <summary>
        /// Set per application by SaveSettings, so it has no default and is left out of the keys
        /// below.
        /// </summary>
        private const string REQUIRES_SWIVEL = "RequiresSwivel";

        /// <summary>
        /// Excluded paths are held in one value, separated by this character.
        /// </summary>
        private const char PATH_SEPARATOR = ';';

        /// <summary>
        /// Every key with the value used when none is stored. The four page URLs are never empty by
        /// default, because the filter treats an empty path as matching every request. The idle
        /// time matches the two-hour cookies that the login page issues.
        /// </summary>
        private static readonly Dictionary<string, string> DEFAULTS = new Dictionary<string, string>
        {
            { SERVER, "localhost" },
            { PORT, "8080" },
            { CONTEXT, "pinsafe" },
            { SECRET, "" },
            { SSL, "False" },
            { ACCEPT_SELF_SIGNED, "False" },
            { ENABLE_TLS1, "False" },
            { ENABLE_TLS11, "False" },
            { COOKIE_SECRET, "" },
            { IDLE_TIME_SECS, "7200" },
            { ALLOW_NON_SWIVEL_USERS, "False" },
            { UNKNOWN_REDIRECT_URL, "" },
            { IGNORE_DOMAIN_PREFIX, "False" },
            { IGNORE_DOMAIN_SUFFIX, "False" },
            { SHOW_TURING, "True" },
            { SHOW_MESSAGE, "False" },
            { LOGGING_LEVEL, "Error" },
            { FILTER_ENABLED, "True" },
            { AUTHENTICATION_DOMAIN, "" },
            { LOGON_URL, "/pinsafe/Login.aspx" },
            { LOGOFF_URL, "/_layouts/15/SignOut.aspx" },
            { CHANGE_PIN_URL, "/pinsafe/ChangePin.aspx" },
            { CHANGE_PASSWORD_URL, "/pinsafe/ChangePassword.aspx" },
            { AUTH_URL, "/_layouts/15/Authenticate.aspx" },
            { WEB_APPLICATION, "" },
            { REDIRECT_URL, "" },
            { EXCLUDED_PATHS, "/pinsafe/" },
            { USERNAME_TYPE, "Standard" },
            { MEMBERSHIP_PROVIDER, "ADMembership" },
            { MANAGE_AD_PASSWORDS, "False" },
            { USER_ACCOUNT, "" },
            { USER_PASSWORD, "" },
            { RESET_PIN_ENABLED, "False" },
            { RESET_PASSWORD_ENABLED, "False" },
            { INSTALL_FOLDER, "" },
            { INITIALIZED, "False" }
        };

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        private SwivelSettings()
        {
        }

        #region Settings

        public string Server
        {
            get { return Get(SERVER); }
            set { Set(SERVER, value); }
        }

        public int Port
        {
            get { return GetInt(PORT); }
            set { Set(PORT, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public string Context
        {
            get { return Get(CONTEXT); }
            set { Set(CONTEXT, value); }
        }

        public string Secret
        {
            get { return Get(SECRET); }
            set { Set(SECRET, value); }
        }

        public bool Ssl
        {
            get { return GetBool(SSL); }
            set { SetBool(SSL, value); }
        }

        public bool AcceptSelfSigned
        {
            get { return GetBool(ACCEPT_SELF_SIGNED); }
            set { SetBool(ACCEPT_SELF_SIGNED, value); }
        }

        public bool EnableTls1
        {
            get { return GetBool(ENABLE_TLS1); }
            set { SetBool(ENABLE_TLS1, value); }
        }

        public bool EnableTls11
        {
            get { return GetBool(ENABLE_TLS11); }
            set { SetBool(ENABLE_TLS11, value); }
        }

        /// <summary>
        /// The key that signs the login cookies. It is made when the storage file holds none, and
        /// reaches the web.config files with the other settings.
        /// </summary>
        public string CookieSecret
        {
            get { return Get(COOKIE_SECRET); }
        }

        public int IdleTimeSecs
        {
            get { return GetInt(IDLE_TIME_SECS); }
        }

        public bool AllowNonSwivelUsers
        {
            get { return GetBool(ALLOW_NON_SWIVEL_USERS); }
            set { SetBool(ALLOW_NON_SWIVEL_USERS, value); }
        }

        public string UnknownRedirectUrl
        {
            get { return Get(UNKNOWN_REDIRECT_URL); }
            set { Set(UNKNOWN_REDIRECT_URL, value); }
        }

        public bool IgnoreDomainPrefix
        {
            get { return GetBool(IGNORE_DOMAIN_PREFIX); }
            set { SetBool(IGNORE_DOMAIN_PREFIX, value); }
        }

        public bool IgnoreDomainSuffix
        {
            get { return GetBool(IGNORE_DOMAIN_SUFFIX); }
            set { SetBool(IGNORE_DOMAIN_SUFFIX, value); }
        }

        public bool ShowTURing
        {
            get { return GetBool(SHOW_TURING); }
            set { SetBool(SHOW_TURING, value); }
        }

        public bool ShowMessage
        {
            get { return GetBool(SHOW_MESSAGE); }
            set { SetBool(SHOW_MESSAGE, value); }
        }

        public LogLevel LoggingLevel
        {
            get
            {
                LogLevel level;
                return Enum.TryParse(Get(LOGGING_LEVEL), true, out level) ? level : LogLevel.Error;
            }
            set { Set(LOGGING_LEVEL, value.ToString()); }
        }

        /// <summary>
        /// A logger writing at this instance's logging level.
        /// </summary>
        public Logger Logger
        {
            get { return new Logger(LoggingLevel); }
        }

        public bool FilterEnabled
        {
            get { return GetBool(FILTER_ENABLED); }
        }

        public string AuthenticationDomain
        {
            get { return Get(AUTHENTICATION_DOMAIN); }
            set { Set(AUTHENTICATION_DOMAIN, value); }
        }

        public string LogonUrl
        {
            get { return Get(LOGON_URL); }
            set { Set(LOGON_URL, value); }
        }

        public string LogoffUrl
        {
            get { return Get(LOGOFF_URL); }
            set { Set(LOGOFF_URL, value); }
        }

        public string ChangePinUrl
        {
            get { return Get(CHANGE_PIN_URL); }
            set { Set(CHANGE_PIN_URL, value); }
        }

        public string ChangePasswordUrl
        {
            get { return Get(CHANGE_PASSWORD_URL); }
            set { Set(CHANGE_PASSWORD_URL, value); }
        }

        public string AuthUrl
        {
            get { return Get(AUTH_URL); }
            set { Set(AUTH_URL, value); }
        }

        public string WebApplication
        {
            get { return Get(WEB_APPLICATION); }
            set { Set(WEB_APPLICATION, value); }
        }

        public string RedirectUrl
        {
            get { return Get(REDIRECT_URL); }
            set { Set(REDIRECT_URL, value); }
        }

        /// <summary>
        /// Empty entries are dropped both ways, since the filter would take one as matching every
        /// request.
        /// </summary>
        public string[] ExcludedPaths
        {
            get { return Get(EXCLUDED_PATHS).Split(new[] { PATH_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries); }
            set { Set(EXCLUDED_PATHS, string.Join(PATH_SEPARATOR.ToString(), (value ?? new string[0]).Where(path => !string.IsNullOrEmpty(path)))); }
        }

        public UsernameTypes UsernameType
        {
            get
            {
                UsernameTypes type;
                return Enum.TryParse(Get(USERNAME_TYPE), true, out type) ? type : UsernameTypes.Standard;
            }
            set { Set(USERNAME_TYPE, value.ToString()); }
        }

        public string MembershipProvider
        {
            get { return Get(MEMBERSHIP_PROVIDER); }
            set { Set(MEMBERSHIP_PROVIDER, value); }
        }

        public bool ManageADPasswords
        {
            get { return GetBool(MANAGE_AD_PASSWORDS); }
            set { SetBool(MANAGE_AD_PASSWORDS, value); }
        }

        public string UserAccount
        {
            get { return Get(USER_ACCOUNT); }
            set { Set(USER_ACCOUNT, value); }
        }

        public string UserPassword
        {
            get { return Get(USER_PASSWORD); }
            set { Set(USER_PASSWORD, value); }
        }

        public bool ResetPinEnabled
        {
            get { return GetBool(RESET_PIN_ENABLED); }
            set { SetBool(RESET_PIN_ENABLED, value); }
        }

        public bool ResetPasswordEnabled
        {
            get { return GetBool(RESET_PASSWORD_ENABLED); }
            set { SetBool(RESET_PASSWORD_ENABLED, value); }
        }

        public string InstallFolder
        {
            get { return Get(INSTALL_FOLDER); }
            set { Set(INSTALL_FOLDER, value); }
        }

        public bool Initialized
        {
            get { return GetBool(INITIALIZED); }
            set { SetBool(INITIALIZED, value); }
        }

        /// <summary>
        /// Whether the application needs two-factor sign-in; null where it was never set, which
        /// the filter and the pages take as true.
        /// </summary>
        public bool? RequiresSwivel { get; set; }

        private string Get(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : DEFAULTS[key];
        }

        private bool GetBool(string key)
        {
            bool value;
            return bool.TryParse(Get(key), out value) ? value : bool.Parse(DEFAULTS[key]);
        }

        private int GetInt(string key)
        {
            int value;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                ? value
                : int.Parse(DEFAULTS[key], CultureInfo.InvariantCulture);
        }

        private void Set(string key, string value)
        {
            values[key] = value ?? "";
        }

        private void SetBool(string key, bool value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Sources

        /// <summary>
        /// Settings holding only the defaults.
        /// </summary>
        public static SwivelSettings EmptySettings
        {
            get { return new SwivelSettings(); }
        }

        /// <summary>
        /// The settings in the appSettings of the running application's configuration, which for
        /// a web application is its web.config.
        /// </summary>
        public static SwivelSettings SettingsFromConfiguration
        {
            get
            {
                var settings = new SwivelSettings();
                var appSettings = ConfigurationManager.AppSettings;
                foreach (string key in appSettings.AllKeys)
                {
                    settings.Read(key, appSettings[key]);
                }
                return settings;
            }
        }

        /// <summary>
        /// The settings in the storage file.
        /// </summary>
        public static SwivelSettings SettingsFromStorage
        {
            get
            {
                var settings = new SwivelSettings();
                settings.ReadSettingsFromStorage();
                return settings;
            }
        }

        /// <summary>
        /// The settings in the appSettings of a web.config file, or null when it can't be read.
        /// </summary>
        public static SwivelSettings SettingsFromLocation(string webConfigPath)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(webConfigPath);
                return FromDocument(doc);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The settings in the storage file of a master server's share, or null when it can't be
        /// read.
        /// </summary>
        public static SwivelSettings SettingsFromShared(string server)
        {
            try
            {
                var doc = new XmlDocument();
                using (Stream file = OpenSharedConfig(server, STORAGE_FILE))
                {
                    doc.Load(file);
                }
                return FromDocument(doc);
            }
            catch
            {
                return null;
            }
        }

        private static SwivelSettings FromDocument(XmlDocument doc)
        {
            var appSettings = doc.DocumentElement == null ? null : doc.DocumentElement[APP_SETTINGS];
            if (appSettings == null)
            {
                return null;
            }
            var settings = new SwivelSettings();
            foreach (XmlElement add in appSettings.GetElementsByTagName(ADD))
            {
                settings.Read(add.GetAttribute(KEY_ATTR), add.GetAttribute(VALUE_ATTR));
            }
            return settings;
        }

        /// <summary>
        /// Takes one appSettings entry; keys without the prefix belong to someone else.
        /// </summary>
        private void Read(string key, string value)
        {
            if (key == null || !key.StartsWith(KEY_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            key = key.Substring(KEY_PREFIX.Length);
            bool requiresSwivel;
            if (string.Equals(key, REQUIRES_SWIVEL, StringComparison.OrdinalIgnoreCase))
            {
                RequiresSwivel = bool.TryParse(value, out requiresSwivel) ? requiresSwivel : (bool?)null;
                return;
            }
            var name = DEFAULTS.Keys.FirstOrDefault(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));
            if (name != null)
            {
                values[name] = value ?? "";
            }
        }

        /// <summary>
        /// Replaces this instance's values with those of the storage file. A missing cookie secret
        /// is made here, and kept once the settings are written.
        /// </summary>
        public void ReadSettingsFromStorage()
        {
            values.Clear();
            RequiresSwivel = null;
            if (ConfigFileExists(STORAGE_FILE))
            {
                try
                {
                    var doc = new XmlDocument();
                    using (Stream file = OpenConfigFileForRead(STORAGE_FILE))
                    {
                        if (file != null)
                        {
                            doc.Load(file);
                        }
                    }
                    var stored = FromDocument(doc);
                    if (stored != null)
                    {
                        foreach (var entry in stored.values)
                        {
                            values[entry.Key] = entry.Value;
                        }
                    }
                }
                catch (XmlException e)
                {
                    FailReason = e.Message;
                }
            }
            if (string.IsNullOrEmpty(CookieSecret))
            {
                var secret = new byte[32];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(secret);
                }
                Set(COOKIE_SECRET, Convert.ToBase64String(secret));
            }
        }

        #endregion

        #region Writing

        /// <summary>
        /// Writes these settings to the storage file; throws when it can't be written.
        /// </summary>
        public void WriteSettingsToStorage()
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("configuration"));
            WriteTo(doc, RequiresSwivel);
            using (Stream file = OpenConfigFileForWrite(STORAGE_FILE))
            {
                doc.Save(file);
            }
        }

        /// <summary>
        /// Writes these settings into the appSettings of a web.config, with the application's own
        /// two-factor flag.
        /// </summary>
        /// <returns>False when the file can't be read or written.</returns>
        public bool SaveSettings(string webConfigPath, bool? requiresSwivel)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(webConfigPath);
                WriteTo(doc, requiresSwivel);
                doc.Save(webConfigPath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void WriteTo(XmlDocument doc, bool? requiresSwivel)
        {
            var appSettings = AppSettings(doc);
            foreach (var key in DEFAULTS.Keys)
            {
                SetAppSetting(appSettings, key, Get(key));
            }
            if (requiresSwivel.HasValue)
            {
                SetAppSetting(appSettings, REQUIRES_SWIVEL, requiresSwivel.Value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                RemoveAppSettings(appSettings, key => string.Equals(key, KEY_PREFIX + REQUIRES_SWIVEL, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static XmlElement AppSettings(XmlDocument doc)
        {
            var root = doc.DocumentElement;
            if (root == null)
            {
                root = doc.CreateElement("configuration");
                doc.AppendChild(root);
            }
            var appSettings = root[APP_SETTINGS];
            if (appSettings == null)
            {
                appSettings = doc.CreateElement(APP_SETTINGS);
                root.AppendChild(appSettings);
            }
            return appSettings;
        }

        private static void SetAppSetting(XmlElement appSettings, string key, string value)
        {
            key = KEY_PREFIX + key;
            var add = appSettings.GetElementsByTagName(ADD).Cast<XmlElement>()
                .FirstOrDefault(elem => string.Equals(elem.GetAttribute(KEY_ATTR), key, StringComparison.OrdinalIgnoreCase));
            if (add == null)
            {
                add = appSettings.OwnerDocument.CreateElement(ADD);
                add.SetAttribute(KEY_ATTR, key);
                appSettings.AppendChild(add);
            }
            add.SetAttribute(VALUE_ATTR, value);
        }

        /// <returns>Whether any entry was removed.</returns>
        private static bool RemoveAppSettings(XmlElement appSettings, Func<string, bool> match)
        {
            var remove = appSettings.GetElementsByTagName(ADD).Cast<XmlElement>()
                .Where(elem => match(elem.GetAttribute(KEY_ATTR))).ToList();
            foreach (var elem in remove)
            {
                elem.ParentNode.RemoveChild(elem);
            }
            return remove.Count > 0;
        }

        /// <summary>
        /// Removes every one of these settings from the appSettings of a web.config. A missing
        /// file is left alone.
        /// </summary>
        public static void RemoveSettings(string webConfigPath)
        {
            if (!File.Exists(webConfigPath))
            {
                return;
            }
            var doc = new XmlDocument();
            doc.Load(webConfigPath);
            var appSettings = doc.DocumentElement == null ? null : doc.DocumentElement[APP_SETTINGS];
            if (appSettings != null && RemoveAppSettings(appSettings, key => key.StartsWith(KEY_PREFIX, StringComparison.OrdinalIgnoreCase)))
            {
                doc.Save(webConfigPath);
            }
        }

        #endregion

        #region Files

        /// <summary>
        /// The folder of the storage files and the log, ending in a separator. ConfigUtil shares it
        /// as PINsafeSP.
        /// </summary>
        public static string CommonDataPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DATA_FOLDER)
                    + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Why the last open for reading failed.
        /// </summary>
        public static string FailReason { get; private set; }

        public static bool ConfigFileExists(string name)
        {
            return File.Exists(CommonDataPath + name);
        }

        /// <returns>The open file, or null with <see cref="FailReason"/> set.</returns>
        public static Stream OpenConfigFileForRead(string name)
        {
            try
            {
                return new FileStream(CommonDataPath + name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception e)
            {
                FailReason = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Creates the folder when needed and replaces the file.
        /// </summary>
        public static Stream OpenConfigFileForWrite(string name)
        {
            Directory.CreateDirectory(CommonDataPath);
            return new FileStream(CommonDataPath + name, FileMode.Create, FileAccess.Write);
        }

        private static string SharedPath(string server, string name)
        {
            return @"\\" + server + @"\" + SHARE_NAME + @"\" + name;
        }

        /// <summary>
        /// Whether a file is in the share of a master server; the name "" asks for the share
        /// itself.
        /// </summary>
        public static bool SharedConfigFileExists(string server, string name)
        {
            return string.IsNullOrEmpty(name)
                ? Directory.Exists(SharedPath(server, ""))
                : File.Exists(SharedPath(server, name));
        }

        public static Stream OpenSharedConfig(string server, string name)
        {
            return new FileStream(SharedPath(server, name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        #endregion
    }
}
