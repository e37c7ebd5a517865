/*
 * Holds the provider and connection settings plus the list of SharePoint application folders used
 * when web.config files are updated, and persists them as XML. Construction reads the local store,
 * falling back to defaults that are written straight back when the file is missing or unreadable.
 * ReadFromSharedConfig instead loads the copy kept on a named config server. Both readers fill the
 * same properties and location list. When neither the Central Administration nor the security
 * token path is present, both readers look the paths up in the SharePoint registry keys.
 * WriteToStorage rebuilds the whole file from the current values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using com.cydalix.client;
using com.cydalix.config.Properties;

namespace com.cydalix.config {
    public class SharePointSettings {
        /// <summary>
        /// One application folder plus whether it needs two-factor login; the flag is stored as the
        /// pinsafe attribute.
        /// </summary>
        public class SharePointApplication {
            private const string REQUIRES_SWIVEL = " (Two Factor)";
            private const string NO_SWIVEL = " (One Factor)";

            public string Location {
                get;
                set;
            }

            public bool RequiresSwivel {
                get;
                set;
            }

            private string AppType {
                get {
                    return RequiresSwivel ? REQUIRES_SWIVEL : NO_SWIVEL;
                }
            }

            /// <summary>
            /// Defaults to an empty location that requires two-factor.
            /// </summary>
            public SharePointApplication()
                : this("", true) {
            }

            public SharePointApplication(string location)
                : this(location, true) {
            }

            public SharePointApplication(string location, bool requirePS) {
                Location = location;
                RequiresSwivel = requirePS;
            }

            /// <summary>
            /// Example: Location C:\inetpub\wss\80 with RequiresSwivel true gives
            /// "C:\inetpub\wss\80 (Two Factor)"; Display returns the same text.
            /// </summary>
            public override string ToString() {
                return Location + AppType;
            }

            public string Display {
                get {
                    return ToString();
                }
            }
        }

        private const string PROVIDER_NAME_ELEM = "ProviderName";
        private const string CONNECTION_STRING_NAME_ELEM = "ConnectionStringName";
        private const string CONNECTION_STRING_ELEM = "ConnectionString";
        private const string USERNAME_ATTR_ELEM = "UsernameAttr";
        private const string CENTRAL_ADMIN_PATH_ELEM = "CentralAdminPath";
        private const string SECURITY_TOKEN_PATH_ELEM = "SecurityTokenPath";

        private const string STORAGE_FILE = "SharePointSettings.data";

        private const string DEFAULT_PROVIDER_NAME = "ADMembership";
        private const string DEFAULT_CONNECTION_STRING_NAME = "ADConnection";
        private const string DEFAULT_CONNECTION_STRING = "LDAP://server/dc=domain,dc=local";
        private const string DEFAULT_USERNAME_ATTR = "sAMAccountName";
        private const string EXISTS = "exists";
        /// <summary>
        /// The public AddLocation avoids case-insensitive duplicates, while the XML readers append
        /// every Application element as found.
        /// </summary>
        private readonly List<SharePointApplication> appLocations = new List<SharePointApplication>();

        private const string APP_CONTAINER_ELEM = "Applications";
        private const string APPLICATION_ELEM = "Application";
        private const string CENTRAL_SERVER_ELEM = "ConfigServer";
        private const string PINSAFE_ATTR = "pinsafe";

        /// <summary>
        /// Plain backing fields so the readers can fill them through out parameters.
        /// </summary>
        private string centralAdminPath, securityTokenPath;

        public string ProviderName {
            get;
            set;
        }

        public string ConnectionStringName {
            get;
            set;
        }

        public string ConnectionString {
            get;
            set;
        }
        public string UsernameAttr {
            get;
            set;
        }

        public string ConfigServer {
            get;
            set;
        }

        public string OldConnectionStringName {
            get; set;
        }

        public string OldProviderName {
            get; set;
        }

        public string CentralAdminPath {
            get { return centralAdminPath; }
            set { centralAdminPath = value; }
        }
        public string SecurityTokenPath {
            get { return securityTokenPath; }
            set { securityTokenPath = value; }
        }

        public bool CentralAdminExists {
            get; set;
        }

        public bool SecurityTokenExists {
            get; set;
        }

        /// <summary>
        /// Matching is case-insensitive and only the first match is examined. An existing entry
        /// with the same flag gives false, a differing flag is updated in place and gives true, and
        /// no match appends a new entry and gives true. Example: with C:\a two-factor,
        /// AddLocation("c:\A", true) returns false and AddLocation("c:\A", false) flips it and
        /// returns true.
        /// </summary>
        public bool AddLocation(string location, bool requirePS) {
            IEnumerable<SharePointApplication> query = from SharePointApplication loc in appLocations
                where string.Compare(loc.Location, location, StringComparison.OrdinalIgnoreCase) == 0
                select loc;
            foreach (SharePointApplication app in query) {
                if (app.RequiresSwivel != requirePS) {
                    app.RequiresSwivel = requirePS;
                    return true;
                }
                return false;
            }
            appLocations.Add(new SharePointApplication(location, requirePS));
            return true;
        }

        /// <summary>
        /// Removes only the first case-insensitive match and reports whether one was found.
        /// </summary>
        public bool RemoveLocation(string location) {
            int foundIdx = -1;
            for (int i = 0; i < appLocations.Count; i++) {
                if (string.Compare(appLocations[i].Location, location, StringComparison.OrdinalIgnoreCase) == 0) {
                    foundIdx = i;
                    break;
                }
            }
            if (foundIdx >= 0) {
                appLocations.RemoveAt(foundIdx);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The list cannot be changed through this view, but its entries are the live objects, so
        /// setting their properties changes this instance.
        /// </summary>
        public ReadOnlyCollection<SharePointApplication> GetLocations() {
            return appLocations.AsReadOnly();
        }

        /// <summary>
        /// Construction touches disk: a missing or unreadable store leads to SetDefaults, which
        /// writes a fresh file.
        /// </summary>
        public SharePointSettings() {
            ReadFromStorage();
        }

        /// <summary>
        /// A missing file, an open or parse failure, or a document with no root element resets
        /// every field to defaults. A readable file takes each element on its own, so a missing
        /// element gets its default while the others keep the stored text.
        /// </summary>
        public void ReadFromStorage() {
            if (!SwivelSettings.ConfigFileExists(STORAGE_FILE)) {
                SetDefaults();
                return;
            }

            // Read everything from settings
            XmlDocument settings = new XmlDocument();
            try {
                using (Stream settingsStream = SwivelSettings.OpenConfigFileForRead(STORAGE_FILE)) {
                    try {
                        settings.Load(settingsStream);
                    }
                    catch {
                        SetDefaults();
                        return;
                    }
                }
            }
            catch {
                SetDefaults();
                return;
            }
            XmlElement settingsElem = settings.DocumentElement;
            if (settingsElem == null) {
                SetDefaults();
                return;
            }
            ProviderName = GetConfigString(settingsElem, PROVIDER_NAME_ELEM, DEFAULT_PROVIDER_NAME);
            ConnectionStringName = GetConfigString(settingsElem, CONNECTION_STRING_NAME_ELEM, DEFAULT_CONNECTION_STRING_NAME);
            ConnectionString = GetConfigString(settingsElem, CONNECTION_STRING_ELEM, DEFAULT_CONNECTION_STRING);
            UsernameAttr = GetConfigString(settingsElem, USERNAME_ATTR_ELEM, DEFAULT_USERNAME_ATTR);
            ConfigServer = GetConfigString(settingsElem, CENTRAL_SERVER_ELEM, "");
            // Here the exists flags come from the stored attribute rather than from checking the
            // disk, unlike ReadFromSharedConfig.
            CentralAdminExists = GetConfigStringAndBool(settingsElem, CENTRAL_ADMIN_PATH_ELEM, "", out centralAdminPath);
            SecurityTokenExists = GetConfigStringAndBool(settingsElem, SECURITY_TOKEN_PATH_ELEM, "", out securityTokenPath);

            // Paths are looked up again only when both are empty; one stored path keeps both as
            // read.
            if ("".Equals(CentralAdminPath) && "".Equals(SecurityTokenPath)) {
                SetDefaultPaths();
            }

            // The list is replaced, not merged, and a document without an Applications element
            // leaves it empty.
            appLocations.Clear();
            XmlElement appNodes = settingsElem[APP_CONTAINER_ELEM];
            if (appNodes == null) {
                return;
            }
            foreach (XmlNode node in appNodes.GetElementsByTagName(APPLICATION_ELEM)) {
                if (node is XmlElement) {
                    AddLocation(node as XmlElement);
                }
            }
        }

        /// <summary>
        /// A missing or unparsable pinsafe attribute means two-factor. bool.TryParse ignores case,
        /// so pinsafe="False" gives one-factor while pinsafe="no" gives two-factor.
        /// </summary>
        private void AddLocation(XmlElement elem) {
            bool requirePS = true;
            if (elem.HasAttribute(PINSAFE_ATTR) &&
                !bool.TryParse(elem.GetAttribute(PINSAFE_ATTR), out requirePS)) {
                requirePS = true;
            }
            appLocations.Add(new SharePointApplication(elem.InnerText, requirePS));
        }

        /// <summary>
        /// Returns false and changes nothing when no ConfigServer is set, the shared file is
        /// absent, or it cannot be opened or parsed. Unlike ReadFromStorage it does not read the
        /// ConfigServer element, so the server already set is kept.
        /// </summary>
        public bool ReadFromSharedConfig() {
            if (string.IsNullOrEmpty(ConfigServer)) {
                return false;
            }
            if (!SwivelSettings.SharedConfigFileExists(ConfigServer, STORAGE_FILE)) {
                return false;
            }

            // Read everything from settings
            XmlDocument settings = new XmlDocument();
            try {
                using (Stream settingsStream = SwivelSettings.OpenSharedConfig(ConfigServer, STORAGE_FILE)) {
                    try {
                        settings.Load(settingsStream);
                    }
                    catch {
                        return false;
                    }
                }
            }
            catch {
                return false;
            }
            XmlElement settingsElem = settings.DocumentElement;
            if (settingsElem == null) {
                return false;
            }
            ProviderName = GetConfigString(settingsElem, PROVIDER_NAME_ELEM, DEFAULT_PROVIDER_NAME);
            ConnectionStringName = GetConfigString(settingsElem, CONNECTION_STRING_NAME_ELEM, DEFAULT_CONNECTION_STRING_NAME);
            ConnectionString = GetConfigString(settingsElem, CONNECTION_STRING_ELEM, DEFAULT_CONNECTION_STRING);
            UsernameAttr = GetConfigString(settingsElem, USERNAME_ATTR_ELEM, DEFAULT_USERNAME_ATTR);
            CentralAdminPath = GetConfigString(settingsElem, CENTRAL_ADMIN_PATH_ELEM, "");
            // The existence flags are recomputed with Directory.Exists on this machine rather than
            // taken from the shared file's attributes.
            CentralAdminExists = Directory.Exists(CentralAdminPath);
            SecurityTokenPath = GetConfigString(settingsElem, SECURITY_TOKEN_PATH_ELEM, "");
            SecurityTokenExists = Directory.Exists(SecurityTokenPath);

            if ("".Equals(CentralAdminPath) && "".Equals(SecurityTokenPath)) {
                SetDefaultPaths();
            }

            appLocations.Clear();
            XmlElement appNodes = settingsElem[APP_CONTAINER_ELEM];
            if (appNodes == null) {
                return true;
            }
            foreach (XmlNode node in appNodes.GetElementsByTagName(APPLICATION_ELEM)) {
                if (node is XmlElement) {
                    AddLocation(node as XmlElement);
                }
            }
            return true;
        }

        /// <summary>
        /// Resets the provider, connection, server and location values, then persists them. The
        /// paths and exists flags change only if SetDefaultPaths finds a SharePoint install in the
        /// registry.
        /// </summary>
        private void SetDefaults() {
            ProviderName = DEFAULT_PROVIDER_NAME;
            ConnectionStringName = DEFAULT_CONNECTION_STRING_NAME;
            ConnectionString = DEFAULT_CONNECTION_STRING;
            UsernameAttr = DEFAULT_USERNAME_ATTR;
            ConfigServer = "";
            appLocations.Clear();
            SetDefaultPaths();
            WriteToStorage();
        }

        /// <summary>
        /// Returns the element's text, which may be empty, or defVal when the element is absent.
        /// </summary>
        private static string GetConfigString(XmlElement settingsElem, string name, string defVal) {
            XmlElement elem = settingsElem[name];
            if (elem != null) {
                return elem.InnerText;
            }
            return defVal;
        }

        /// <summary>
        /// An absent element yields defVal and false; a present one yields its text, with the flag
        /// true only when its exists attribute parses as true.
        /// </summary>
        private static bool GetConfigStringAndBool(XmlElement settingsElem, string name, string defVal, out string value) {
            XmlElement elem = settingsElem[name];
            if (elem == null) {
                value = defVal;
                return false;
            }
            value = elem.InnerText;
            bool exists;
            if (!bool.TryParse(elem.GetAttribute(EXISTS), out exists)) {
                exists = false;
            }
            return exists;
        }

        /// <summary>
        /// Builds a new document from the current values each time, so the saved file holds exactly
        /// the elements below. Booleans use the invariant culture so the readers' bool.TryParse
        /// reads them back. Returns false if the store cannot be opened or written.
        /// </summary>
        public bool WriteToStorage() {
            XmlDocument settings = new XmlDocument();
            XmlElement settingsElem = settings.CreateElement("SharePointSettings");
            settings.AppendChild(settingsElem);

            SetConfigString(settings, settingsElem, PROVIDER_NAME_ELEM, ProviderName);
            SetConfigString(settings, settingsElem, CONNECTION_STRING_NAME_ELEM, ConnectionStringName);
            SetConfigString(settings, settingsElem, CONNECTION_STRING_ELEM, ConnectionString);
            SetConfigString(settings, settingsElem, USERNAME_ATTR_ELEM, UsernameAttr);
            SetConfigString(settings, settingsElem, CENTRAL_SERVER_ELEM, ConfigServer);
            SetConfigStringAndBool(settings, settingsElem, CENTRAL_ADMIN_PATH_ELEM, CentralAdminPath, CentralAdminExists);
            SetConfigStringAndBool(settings, settingsElem, SECURITY_TOKEN_PATH_ELEM, SecurityTokenPath, SecurityTokenExists);

            XmlElement appNodes = settings.CreateElement(APP_CONTAINER_ELEM);
            foreach (SharePointApplication locationObj in appLocations) {
                XmlElement location = settings.CreateElement(APPLICATION_ELEM);
                location.InnerText = locationObj.Location;
                location.SetAttribute(PINSAFE_ATTR, locationObj.RequiresSwivel.ToString(CultureInfo.InvariantCulture));
                appNodes.AppendChild(location);
            }
            settingsElem.AppendChild(appNodes);

            try {
                using (Stream settingsStream = SwivelSettings.OpenConfigFileForWrite(STORAGE_FILE)) {
                    settings.Save(settingsStream);
                }
            }
            catch {
                return false;
            }

            return true;
        }

        private static void SetConfigStringAndBool(XmlDocument configDoc, XmlElement settingsElem, string name, string value, bool exists) {
            XmlElement elem = SetConfigString(configDoc, settingsElem, name, value);
            elem.SetAttribute(EXISTS, exists.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Appends a child element with the given text and returns it so a caller can add
        /// attributes.
        /// </summary>
        private static XmlElement SetConfigString(XmlDocument configDoc, XmlElement settingsElem, string name, string value) {
            XmlElement elem = configDoc.CreateElement(name);
            elem.InnerText = value;
            settingsElem.AppendChild(elem);
            return elem;
        }

        /// <summary>
        /// Looks under the Web Server Extensions registry key. If the key, a recognised version or
        /// a value is missing, the matching path and flag are left as they were.
        /// </summary>
        private void SetDefaultPaths() {
            // This local shadows the field of the same name, so the field changes only through the
            // CentralAdminPath setter below.
            string centralAdminPath = Settings.Default.DefaultSharePointPath;

            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Shared Tools\Web Server Extensions")) {
                if (root != null) {
                    string[] versions = root.GetSubKeyNames();

                    // Subkey order does not matter: 16.0 wins at once, 15.0 replaces any earlier
                    // pick, and 14.0 is taken only if nothing has been picked. Example: both
                    // {"14.0","15.0"} and {"15.0","14.0"} end on 15.0, and other subkey names are
                    // ignored.
                    string version = "";
                    // Pick highest version. 
                    foreach (string versionKey in versions) {
                        if ("16.0".Equals(versionKey)) {
                            version = versionKey;
                            break;
                        }

                        if ("15.0".Equals(versionKey)) {
                            version = versionKey;
                        }

                        if ("14.0".Equals(versionKey) && string.IsNullOrEmpty(version)) {
                            version = versionKey;
                        }
                    }
                    if (!string.IsNullOrEmpty(version)) {
                        using (RegistryKey productVersion = root.OpenSubKey(version)) {
                            if (productVersion != null) {
                                object installPath = productVersion.GetValue("Location");
                                if (installPath != null) {
                                    // The install Location value is joined to the subfolder with
                                    // no separator added.
                                    SecurityTokenPath = installPath + @"WebServices\SecurityToken";
                                    SecurityTokenExists = true;
                                }

                                using (RegistryKey wss = productVersion.OpenSubKey("WSS")) {
                                    if (wss != null) {
                                        object centralAdminUrl = wss.GetValue("CentralAdministrationUrl");
                                        if (centralAdminUrl != null) {
                                            centralAdminPath += centralAdminUrl.ToString()
                                                .Substring(centralAdminUrl.ToString().LastIndexOf(':') + 1);
                                            CentralAdminPath = centralAdminPath;
                                            CentralAdminExists = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
