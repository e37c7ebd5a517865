using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Util;
using System.IO;
using System.Xml;

namespace com.cydalix.client
{
    /// <summary>
    /// Contains customisable text and styling for agent login pages.
    /// </summary>
    public class TextSettings
    { 
        /// <summary>
        /// These strings are the name attributes written to and read from the storage file.
        /// Renaming one orphans any saved value under the old name, and FillDefaults then puts back
        /// the default.
        /// </summary>
        private const string USERNAME = "username";
        private const string PASSWORD = "password";
        private const string OTC = "otc";
        private const string SHOW_IMAGE = "show_image";
        private const string LOGIN = "login";
        private const string LOGO = "logo";
        private const string PAGE_TITLE = "page_title";
        private const string PAGE_HEADER = "page_header";
        private const string PAGE_FOOTER = "page_footer";
        private const string PINSAFE_FAILED = "pinsafe_failed";
        private const string SHAREPOINT_FAILED = "sharepoint_failed";
        private const string OLD_OTC = "old_otc";
        private const string NEW_OTC1 = "new_otc_1";
        private const string NEW_OTC2 = "new_otc_2";
        private const string CHANGE_PIN = "change_pin";
        private const string CHANGE_PIN_PAGE_TITLE = "change_pin_page_title";
        private const string CHANGE_PIN_PAGE_HEADER = "change_pin_page_header";
        private const string CHANGE_PIN_PAGE_FOOTER = "change_pin_page_footer";
        private const string CHANGE_PIN_FAILED = "change_pin_failed";
        private const string OLD_PASSWORD = "old_password";
        private const string NEW_PASSWORD1 = "new_password_1";
        private const string NEW_PASSWORD2 = "new_password_2";
        private const string CHANGE_PASSWORD = "change_password";
        private const string CHANGE_PASSWORD_PAGE_TITLE = "change_password_page_title";
        private const string CHANGE_PASSWORD_PAGE_HEADER = "change_password_page_header";
        private const string CHANGE_PASSWORD_PAGE_FOOTER = "change_password_page_footer";
        private const string CHANGE_PASSWORD_FAILED = "change_password_failed";
        private const string CHANGE_PASSWORD_DISABLED = "change_password_disabled";
        private const string USER_UNKNOWN = "user_unknown";
        private const string INCORRECT_PASSWORD = "incorrect_password";
        private const string PASSWORD_POLICY_ERROR = "password_policy_error";
        private const string USERNAME_MISSING = "username_missing";
        private const string PASSWORD_MISSING = "password_missing";
        private const string OTC_MISSING = "otc_missing";
        private const string RESET_CODE = "reset_code";
        private const string RESET_CODE_BUTTON = "reset_code_button";
        private const string RESET_BUTTON = "reset_button";
        private const string RESET_CANCEL_BUTTON = "reset_cancel_button";
        private const string RESET_CLOSE_BUTTON = "reset_close_button";
        private const string RESET_PAGE_TITLE = "reset_page_title";
        private const string RESET_PAGE_HEADER = "reset_page_header";
        private const string RESET_PAGE_FOOTER = "reset_page_footer";
        private const string RESET_PIN_SUCCESS = "reset_pin_success";
        private const string RESET_PASSWORD_SUCCESS = "reset_password_success";
        private const string RESET_PIN_FAILED = "reset_pin_failed";
        private const string RESET_PASSWORD_FAILED = "reset_password_failed";
        private const string RESET_PASSWORD_SEND_FAILED = "reset_password_send_failed";
        private const string FORWARD_LINK_TEXT = "forward_link";
        private const string RESET_PWD_ALERT = "reset_pin_alert";
        private const string RESET_DISABLED = "reset_disabled";
        private const string FORGOTTEN_PIN = "reset_pin_request";
        private const string FORGOTTEN_PASSWORD = "reset_pwd_request";
        private const string FORGOTTEN_PIN_PASSWORD = "reset_pin_pwd_request";

        /// <summary>
        /// Fallback values that FillDefaults adds only for names missing from the loaded entries.
        /// An entry present with an empty value keeps its empty value.
        /// </summary>
        private const string DEFAULT_USERNAME = "Username";
        private const string DEFAULT_PASSWORD = "Password";
        private const string DEFAULT_OTC = "OTC";
        private const string DEFAULT_SHOW_IMAGE = "Show Image";
        private const string DEFAULT_LOGIN = "Log In";
        private const string DEFAULT_LOGO = "./SwivelLogo.png";
        private const string DEFAULT_PAGE_TITLE = "Login Page";
        private const string DEFAULT_PAGE_HEADER = "Please Log In";
        private const string DEFAULT_PAGE_FOOTER = "";
        private const string DEFAULT_PINSAFE_FAILED = "Swivel authentication failed";
        private const string DEFAULT_SHAREPOINT_FAILED = "Sharepoint authentication failed";
        private const string DEFAULT_OLD_OTC = "Old OTC";
        private const string DEFAULT_NEW_OTC1 = "New OTC";
        private const string DEFAULT_NEW_OTC2 = "Confirm OTC";
        private const string DEFAULT_CHANGE_PIN = "Change";
        private const string DEFAULT_CHANGE_PIN_PAGE_TITLE = "Change PIN";
        private const string DEFAULT_CHANGE_PIN_PAGE_HEADER = "Change PIN";
        private const string DEFAULT_CHANGE_PIN_PAGE_FOOTER = "";
        private const string DEFAULT_CHANGE_PIN_FAILED = "PIN Change failed";
        private const string DEFAULT_OLD_PASSWORD = "Old Password";
        private const string DEFAULT_NEW_PASSWORD1 = "New Password";
        private const string DEFAULT_NEW_PASSWORD2 = "Confirm Password";
        private const string DEFAULT_CHANGE_PASSWORD = "Change";
        private const string DEFAULT_CHANGE_PASSWORD_PAGE_TITLE = "Change Password";
        private const string DEFAULT_CHANGE_PASSWORD_PAGE_HEADER = "Change Password";
        private const string DEFAULT_CHANGE_PASSWORD_PAGE_FOOTER = "";
        private const string DEFAULT_CHANGE_PASSWORD_FAILED = "Password Change failed";
        private const string DEFAULT_CHANGE_PASSWORD_DISABLED = "Password Change is disabled";
        /// <summary>
        /// Several defaults carry {0} or {1} placeholders. Custom wording that replaces them should
        /// keep the same placeholders.
        /// </summary>
        private const string DEFAULT_USER_UNKNOWN = "User \"{0}\" not found";
        private const string DEFAULT_INCORRECT_PASSWORD = "The old password is incorrect";
        /// <summary>
        /// The &lt;br/&gt; markup is held as plain text. SaveToStorage assigns it through
        /// InnerText, which escapes it in the file, and reading InnerText returns it unchanged.
        /// </summary>
        private const string DEFAULT_PASSWORD_POLICY_ERROR = "The new password does not meet the password policy. Possible reasons are:<br/>Too short<br/>Not complex enough<br/>Re-use of previous password<br/>Change too soon after previous change";
        private const string DEFAULT_USERNAME_MISSING = "No username has been entered";
        private const string DEFAULT_PASSWORD_MISSING = "No password has been entered";
        private const string DEFAULT_OTC_MISSING = "No one-time code has been entered";
        private const string DEFAULT_RESET_CODE = "Reset Code";
        private const string DEFAULT_RESET_CODE_BUTTON = "Get Reset Code";
        private const string DEFAULT_RESET_BUTTON = "Reset";
        private const string DEFAULT_RESET_CANCEL_BUTTON = "Cancel";
        private const string DEFAULT_RESET_CLOSE_BUTTON = "Close";
        private const string DEFAULT_RESET_PAGE_TITLE = "PIN / Password Reset";
        private const string DEFAULT_RESET_PAGE_HEADER = "PIN / Password Reset";
        private const string DEFAULT_RESET_PAGE_FOOTER = "";
        private const string DEFAULT_RESET_PIN_SUCCESS = "PIN reset for user \"{0}\"";
        private const string DEFAULT_RESET_PASSWORD_SUCCESS = "Password reset for user \"{0}\"";
        private const string DEFAULT_RESET_PIN_FAILED = "PIN reset failed for user \"{0}\": {1}";
        private const string DEFAULT_RESET_PASSWORD_FAILED = "Password reset failed for user \"{0}\": {1}";
        private const string DEFAULT_RESET_PWD_ALERT = "Your password has been reset to \"{0}\"";
        private const string DEFAULT_RESET_DISABLED = "PIN/Password reset is not enabled";
        private const string DEFAULT_RESET_PASSWORD_SEND_FAILED = "Password reset for user \"{0}\", but email was not sent";
        private const string DEFAULT_FORWARD_LINK_TEXT = "Click <a href='{0}'>here</a> to continue";
        private const string DEFAULT_FORGOTTEN_PIN = "Forgotten PIN";
        private const string DEFAULT_FORGOTTEN_PASSWORD = "Forgotten password";
        private const string DEFAULT_FORGOTTEN_PIN_PASSWORD = "Forgotten PIN / password";

        /// <summary>
        /// The same file name is used for the local file and for the per-server shared copy read by
        /// LoadFromCentralConfig.
        /// </summary>
        private const string STORAGE_FILE = "logintext.data";

        /// <summary>
        /// File layout is a &lt;text-entries&gt; root holding &lt;text
        /// name="key"&gt;value&lt;/text&gt; elements.
        /// </summary>
        private const string CONTAINER_NAME = "text-entries";
        private const string ENTRY_NAME = "text";
        private const string NAME_ATTR = "name";

        /// <summary>
        /// Server error codes that get friendly text by default. Each is stored with its "__"
        /// prefix, the same form CustomStrings and GetText use. This array is parallel to
        /// CUSTOM_ERROR_MESSAGES: FillDefaults pairs them by index, so both must keep the same
        /// length and order.
        /// </summary>
        private static readonly string[] CUSTOM_ERROR_CODES = { 
            "__CHANGE_PIN_NO_SECURITY_STRING",
            "__AGENT_ERROR_USER_LOCKED" ,
            "__CHANGE_PIN_PIN_ERROR",
            "__AGENT_ERROR_NO_CHANGE",
            "__AGENT_ERROR_PIN_SIZE",
            "__AGENT_ERROR_PIN_COMPOSITION",
            "__AGENT_WARN_CHANGE_PIN",
            "__AGENT_ERROR_PIN_EXPIRED"
        };

        /// <summary>
        /// Message i is the default text for code i in CUSTOM_ERROR_CODES. Adding a code without a
        /// message here makes FillDefaults throw IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] CUSTOM_ERROR_MESSAGES =
        {
            "Your account has been locked. Please contact the system administrator.",
            "Your account has been locked. Please contact the system administrator.",
            "The Old OTC was incorrect",
            "You did not enter a different PIN",
            "That PIN is not long enough",
            "That PIN does not meet the complexity requirements",
            "Your PIN has expired and your account has become locked. You must contact support in order to unlock your account.",
            "You are unable to change your PIN because it has expired. Please contact support to reset the PIN"
        };

        /// <summary>
        /// Holds both the named settings and the custom error texts, whose keys start with "__".
        /// The property getters index this directly and throw KeyNotFoundException for a missing
        /// name. FillDefaults is what puts every named key in place.
        /// </summary>
        private readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        /// <summary>
        /// Retrieves a <see cref="TextSettings"/> from external storage. If the load fails <see cref="LoadFailed"/> is set
        /// to true.
        /// </summary>
        public TextSettings()
        {
            // If the storage file does not exist, this constructor writes a default file through
            // SetDefaults.
            LoadFromStorage();
        }

        /// <summary>
        /// Load all settings from external storage.
        /// </summary>
        public void LoadFromStorage()
        {
            // Clearing first means a reload drops names removed from the file, including custom
            // error texts, before the file and the defaults are applied.
            entries.Clear();
            LoadFailed = false;
            FailReason = null;

            XmlDocument settings = new XmlDocument();
            // Separates a missing file, which is replaced by written defaults, from one that
            // exists but cannot be opened or parsed, which is left as it is.
            if (SwivelSettings.ConfigFileExists(STORAGE_FILE))
            {
                using (Stream file = SwivelSettings.OpenConfigFileForRead(STORAGE_FILE))
                {
                    // A null stream means the open failed. SwivelSettings.FailReason holds the
                    // cause. Every name gets its default, and the file is left as it is.
                    if (file == null)
                    {
                        LoadFailed = true;
                        FailReason = SwivelSettings.FailReason;
                        FillDefaults();
                        return;
                    }
                    try
                    {
                        // Malformed XML throws here before any entry is read. The catch below
                        // records the failure, and FillDefaults still fills every name, so the
                        // pages get default wording while the bad file is not overwritten.
                        settings.Load(file);
                        XmlElement root = settings.DocumentElement;
                        if (root != null)
                        {
                            // GetElementsByTagName matches <text> elements at any depth, not only
                            // direct children of the root.
                            foreach (XmlElement entryElem in root.GetElementsByTagName(ENTRY_NAME))
                            {
                                // GetAttribute returns an empty string when the attribute is
                                // absent, so entries without a name are skipped.
                                string name = entryElem.GetAttribute(NAME_ATTR);
                                if (!"".Equals(name))
                                {
                                    // A repeated name overwrites the earlier one, so the last
                                    // occurrence in the file wins.
                                    entries[name] = entryElem.InnerText;
                                }
                            }
                        }
                    }
                    catch (XmlException e)
                    {
                        // Parsing failures are kept on the object rather than thrown, so callers
                        // must check LoadFailed.
                        LoadFailed = true;
                        FailReason = e.Message;
                    }
                }
                // Adds only names not present in the file, so saved wording is kept and names
                // added since the file was written get their defaults.
                FillDefaults();
            }
            else
            {
                // LoadFailed stays true even though SetDefaults then writes a fresh file.
                LoadFailed = true;
                FailReason = "File not found";
                SetDefaults();
            }
        }

        /// <summary>
        /// Load settings from the server side, read-only files.
        /// </summary>
        /// <param name="serverName">Name of the Swivel server being targeted.</param>
        /// <returns>Whether the load was successful.</returns>
        public bool LoadFromCentralConfig(string serverName)
        {
            // Merges into the current entries without clearing. Names in the shared file override
            // local ones, and all other names keep their values. LoadFailed and FailReason are not
            // changed, and FillDefaults is not called.
            XmlDocument settings = new XmlDocument();
            // A missing shared file is reported as false with the current entries left untouched.
            if (!SwivelSettings.SharedConfigFileExists(serverName, STORAGE_FILE))
            {
                return false;
            }
            using (Stream file = SwivelSettings.OpenSharedConfig(serverName, STORAGE_FILE))
            {
                try
                {
                    // The whole document is parsed before the loop, so a parse failure returns
                    // false before any entry has changed.
                    settings.Load(file);
                    XmlElement root = settings.DocumentElement;
                    if (root != null)
                    {
                        // Uses the same matching rules as LoadFromStorage: any depth, unnamed
                        // entries skipped, last duplicate wins.
                        foreach (XmlElement entryElem in root.GetElementsByTagName(ENTRY_NAME))
                        {
                            string name = entryElem.GetAttribute(NAME_ATTR);
                            if (!"".Equals(name))
                            {
                                entries[name] = entryElem.InnerText;
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception is reported only as false. The cause is not recorded.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns various string setting as a <see cref="Dictionary{TKey,TValue}"/> of all custom text.
        /// </summary>
        public Dictionary<string, string> CustomStrings
        {
            get
            {
                // Builds a new dictionary on each call, so edits to the returned dictionary do not
                // change these settings until it is assigned back.
                Dictionary<string, string> customStrings = new Dictionary<string, string>();
                // Only keys with the "__" prefix are custom texts. Named settings never start with
                // it.
                var allStrings =
                    from entry in entries
                    where entry.Key.StartsWith("__")
                    select entry;
                foreach (var customString in allStrings)
                {
                    // Strips the two-character prefix, e.g. "__AGENT_ERROR_PIN_SIZE" becomes
                    // "AGENT_ERROR_PIN_SIZE", the same form GetText takes.
                    customStrings[customString.Key.Substring(2)] = customString.Value;
                }
                return customStrings;
            }
            set
            {
                // Remove all existing
                HashSet<string> customKeys = new HashSet<string>();
                // Keys are copied into a set before removal because removing from a Dictionary
                // while enumerating it throws InvalidOperationException.
                var existingCustomStrings =
                    from entry in entries
                    where entry.Key.StartsWith("__")
                    select entry;
                foreach (var entry in existingCustomStrings)
                {
                    customKeys.Add(entry.Key);
                }
                // Assignment replaces the whole set of custom texts. Built-in error codes left out
                // of the new value stay absent until FillDefaults runs on a later load.
                foreach (var key in customKeys)
                {
                    entries.Remove(key);
                }
                // Store new
                var newCustomStrings =
                    from entry in value
                    where !string.IsNullOrEmpty(entry.Key)
                    select entry;
                // Null or empty keys are skipped. Keys must be given without the prefix, because
                // one that already starts with "__" is stored with a second prefix.
                foreach (var entry in newCustomStrings)
                {
                    // The prefix keeps custom keys apart from named settings. Without it a key
                    // such as "username" would overwrite that setting.
                    entries["__" + entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>
        /// Sets all settings to the default values and writes to external storage.
        /// </summary>
        public void SetDefaults()
        {
            // Clearing first discards all custom texts as well as the named settings, so only the
            // built-in defaults remain.
            entries.Clear();
            FillDefaults();
            // The result of the save is not returned, so a failed write leaves the defaults in
            // memory only.
            SaveToStorage();
        }

        /// <summary>
        /// Adds a value for every named setting and every built-in error code that is missing.
        /// Existing values, including empty ones, are never replaced.
        /// </summary>
        private void FillDefaults()
        {
            SetIfEmpty(USERNAME, DEFAULT_USERNAME);
            SetIfEmpty(PASSWORD, DEFAULT_PASSWORD);
            SetIfEmpty(OTC, DEFAULT_OTC);
            SetIfEmpty(SHOW_IMAGE, DEFAULT_SHOW_IMAGE);
            SetIfEmpty(LOGIN, DEFAULT_LOGIN);
            SetIfEmpty(LOGO, DEFAULT_LOGO);
            SetIfEmpty(PAGE_TITLE, DEFAULT_PAGE_TITLE);
            SetIfEmpty(PAGE_HEADER, DEFAULT_PAGE_HEADER);
            SetIfEmpty(PAGE_FOOTER, DEFAULT_PAGE_FOOTER);
            SetIfEmpty(PINSAFE_FAILED, DEFAULT_PINSAFE_FAILED);
            SetIfEmpty(SHAREPOINT_FAILED, DEFAULT_SHAREPOINT_FAILED);
            SetIfEmpty(OLD_OTC, DEFAULT_OLD_OTC);
            SetIfEmpty(NEW_OTC1, DEFAULT_NEW_OTC1);
            SetIfEmpty(NEW_OTC2, DEFAULT_NEW_OTC2);
            SetIfEmpty(CHANGE_PIN, DEFAULT_CHANGE_PIN);
            SetIfEmpty(CHANGE_PIN_PAGE_TITLE, DEFAULT_CHANGE_PIN_PAGE_TITLE);
            SetIfEmpty(CHANGE_PIN_PAGE_HEADER, DEFAULT_CHANGE_PIN_PAGE_HEADER);
            SetIfEmpty(CHANGE_PIN_PAGE_FOOTER, DEFAULT_CHANGE_PIN_PAGE_FOOTER);
            SetIfEmpty(CHANGE_PIN_FAILED, DEFAULT_CHANGE_PIN_FAILED);
            SetIfEmpty(OLD_PASSWORD, DEFAULT_OLD_PASSWORD);
            SetIfEmpty(NEW_PASSWORD1, DEFAULT_NEW_PASSWORD1);
            SetIfEmpty(NEW_PASSWORD2, DEFAULT_NEW_PASSWORD2);
            SetIfEmpty(CHANGE_PASSWORD, DEFAULT_CHANGE_PASSWORD);
            SetIfEmpty(CHANGE_PASSWORD_PAGE_TITLE, DEFAULT_CHANGE_PASSWORD_PAGE_TITLE);
            SetIfEmpty(CHANGE_PASSWORD_PAGE_HEADER, DEFAULT_CHANGE_PASSWORD_PAGE_HEADER);
            SetIfEmpty(CHANGE_PASSWORD_PAGE_FOOTER, DEFAULT_CHANGE_PASSWORD_PAGE_FOOTER);
            SetIfEmpty(CHANGE_PASSWORD_FAILED, DEFAULT_CHANGE_PASSWORD_FAILED);
            SetIfEmpty(CHANGE_PASSWORD_DISABLED, DEFAULT_CHANGE_PASSWORD_DISABLED);
            SetIfEmpty(USER_UNKNOWN, DEFAULT_USER_UNKNOWN);
            SetIfEmpty(INCORRECT_PASSWORD, DEFAULT_INCORRECT_PASSWORD);
            SetIfEmpty(PASSWORD_POLICY_ERROR, DEFAULT_PASSWORD_POLICY_ERROR);
            SetIfEmpty(USERNAME_MISSING, DEFAULT_USERNAME_MISSING);
            SetIfEmpty(PASSWORD_MISSING, DEFAULT_PASSWORD_MISSING);
            SetIfEmpty(OTC_MISSING, DEFAULT_OTC_MISSING);
            SetIfEmpty(RESET_CODE, DEFAULT_RESET_CODE);
            SetIfEmpty(RESET_CODE_BUTTON, DEFAULT_RESET_CODE_BUTTON);
            SetIfEmpty(RESET_BUTTON, DEFAULT_RESET_BUTTON);
            SetIfEmpty(RESET_CANCEL_BUTTON, DEFAULT_RESET_CANCEL_BUTTON);
            SetIfEmpty(RESET_CLOSE_BUTTON, DEFAULT_RESET_CLOSE_BUTTON);
            SetIfEmpty(RESET_PAGE_TITLE, DEFAULT_RESET_PAGE_TITLE);
            SetIfEmpty(RESET_PAGE_HEADER, DEFAULT_RESET_PAGE_HEADER);
            SetIfEmpty(RESET_PAGE_FOOTER, DEFAULT_RESET_PAGE_FOOTER);
            SetIfEmpty(RESET_PIN_SUCCESS, DEFAULT_RESET_PIN_SUCCESS);
            SetIfEmpty(RESET_PASSWORD_SUCCESS, DEFAULT_RESET_PASSWORD_SUCCESS);
            SetIfEmpty(RESET_PIN_FAILED, DEFAULT_RESET_PIN_FAILED);
            SetIfEmpty(RESET_PASSWORD_FAILED, DEFAULT_RESET_PASSWORD_FAILED);
            SetIfEmpty(RESET_PWD_ALERT, DEFAULT_RESET_PWD_ALERT);
            SetIfEmpty(RESET_DISABLED, DEFAULT_RESET_DISABLED);
            SetIfEmpty(RESET_PASSWORD_SEND_FAILED, DEFAULT_RESET_PASSWORD_SEND_FAILED);
            SetIfEmpty(FORWARD_LINK_TEXT, DEFAULT_FORWARD_LINK_TEXT);
            SetIfEmpty(FORGOTTEN_PIN, DEFAULT_FORGOTTEN_PIN);
            SetIfEmpty(FORGOTTEN_PASSWORD, DEFAULT_FORGOTTEN_PASSWORD);
            SetIfEmpty(FORGOTTEN_PIN_PASSWORD, DEFAULT_FORGOTTEN_PIN_PASSWORD);
            // Error codes are filled here rather than through SetIfEmpty because their defaults
            // come from the parallel message array by index.
            for (int i = 0; i < CUSTOM_ERROR_CODES.Length; i++)
            {
                string key = CUSTOM_ERROR_CODES[i];
                // Only absence counts. A code stored with empty text keeps the empty text.
                if (!entries.ContainsKey(key))
                {
                    entries[key] = CUSTOM_ERROR_MESSAGES[i];
                }
            }
        }

        /// <summary>
        /// Despite the name, this tests only whether the key exists, not whether its value is
        /// empty.
        /// </summary>
        private void SetIfEmpty(string name, string value)
        {
            // Leaves an existing value in place, so calling FillDefaults twice does not change
            // anything.
            if (!entries.ContainsKey(name))
            {
                entries[name] = value;
            }
        }

        /// <summary>
        /// Saves all setting changes to external storage.
        /// </summary>
        /// <returns>Whether the save was successful.</returns>
        public bool SaveToStorage()
        {
            // Any failure while building or writing the document returns false rather than
            // throwing. The in-memory entries are kept either way.
            try
            {
                XmlDocument settings = new XmlDocument();

                // The root name must match the layout the loaders expect. They read <text>
                // elements by tag regardless of the root name.
                XmlElement root = settings.CreateElement(CONTAINER_NAME);
                settings.AppendChild(root);

                // Writes every entry, named settings and "__" custom texts alike, in dictionary
                // enumeration order.
                foreach (var entry in entries)
                {
                    XmlElement entryElem = settings.CreateElement(ENTRY_NAME);
                    entryElem.SetAttribute(NAME_ATTR, entry.Key);
                    entryElem.InnerText = entry.Value;
                    root.AppendChild(entryElem);
                }

                // The document is fully built in memory before the file is opened for writing.
                using (Stream file = SwivelSettings.OpenConfigFileForWrite(STORAGE_FILE))
                {
                    settings.Save(file);
                }
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Indicates whether the load from external storage was successful.
        /// </summary>
        public bool LoadFailed { get; private set; }

        /// <summary>
        /// Indicates the reason why the load from external storage failed.
        /// </summary>
        public string FailReason { get; private set; }

        /// <summary>
        /// Property <c>Username</c> contains the text of the username field on the login page.
        /// </summary>
        public string Username
        {
            // Throws KeyNotFoundException if the entries were never filled, for example after a
            // load that returned before FillDefaults. The same applies to every property below.
            get { return entries[USERNAME]; }
            set { entries[USERNAME] = value; }
        }

        /// <summary>
        /// Property <c>Password</c> contains the text of the password field on the login page.
        /// </summary>
        public string Password
        {
            get { return entries[PASSWORD]; }
            set { entries[PASSWORD] = value; }
        }

        /// <summary>
        /// Property <c>Otc</c> contains the text of the one-time code field on the login page.
        /// </summary>
        public string Otc
        {
            get { return entries[OTC]; }
            set { entries[OTC] = value; }
        }

        /// <summary>
        /// Property <c>ShowImageButton</c> contains the text of the 'Show Image' button on the login page.
        /// </summary>
        public string ShowImageButton
        {
            get { return entries[SHOW_IMAGE]; }
            set { entries[SHOW_IMAGE] = value; }
        }

        /// <summary>
        /// Property <c>LoginButton</c> contains the text of the 'Login' button on the login page.
        /// </summary>
        public string LoginButton
        {
            get { return entries[LOGIN]; }
            set { entries[LOGIN] = value; }
        }

        /// <summary>
        /// Property <c>LogoFile</c> contains the path to the image file to include on the login page.
        /// </summary>
        public string LogoFile
        {
            get { return entries[LOGO]; }
            set { entries[LOGO] = value; }
        }

        /// <summary>
        /// Property <c>PageTitle</c> contains content of the title element in the head of the login page.
        /// </summary>
        public string PageTitle
        {
            get { return entries[PAGE_TITLE]; }
            set { entries[PAGE_TITLE] = value; }
        }

        /// <summary>
        /// Property <c>PageHeader</c> contains the content of the header div on the login page contents.
        /// </summary>
        public string PageHeader
        {
            get { return entries[PAGE_HEADER]; }
            set { entries[PAGE_HEADER] = value; }
        }

        /// <summary>
        /// Property <c>PageFooter</c> contains the content of the footer div on the login page contents.
        /// </summary>
        public string PageFooter
        {
            get { return entries[PAGE_FOOTER]; }
            set { entries[PAGE_FOOTER] = value; }
        }

        /// <summary>
        /// Property <c>PINsafeLoginError</c> contains a message to display when the username or password are incorrect on login page.
        /// </summary>
        public string PINsafeLoginError
        {
            get { return entries[PINSAFE_FAILED]; }
            set { entries[PINSAFE_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>SharePointLoginError</c> contains a message to display when the SharePoint login is incorrect.
        /// </summary>
        public string SharePointLoginError
        {
            get { return entries[SHAREPOINT_FAILED]; }
            set { entries[SHAREPOINT_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>OldOTC</c> is the text of the label for the Old OTC field on the Change PIN page.
        /// </summary>
        public string OldOtc
        {
            get { return entries[OLD_OTC]; }
            set { entries[OLD_OTC] = value; }
        }

        /// <summary>
        /// Property <c>NewOTC1</c> is the text of the label for the New OTC field on the Change PIN page.
        /// </summary>
        public string NewOtc1
        {
            get { return entries[NEW_OTC1]; }
            set { entries[NEW_OTC1] = value; }
        }

        /// <summary>
        /// Property <c>NewOTC2</c> is the text of the label for the New OTC confirm field on the Change PIN page.
        /// </summary>
        public string NewOtc2
        {
            get { return entries[NEW_OTC2]; }
            set { entries[NEW_OTC2] = value; }
        }

        /// <summary>
        /// Property <c>ChangePinButton</c> is the text of the label on the change PIN button on the login page.
        /// </summary>
        public string ChangePinButton
        {
            get { return entries[CHANGE_PIN]; }
            set { entries[CHANGE_PIN] = value; }
        }

        /// <summary>
        /// Property <c>ChangePinPageTitle</c> is the text of the <title> element of the Change PIN page.
        /// </summary>
        public string ChangePinPageTitle
        {
            get { return entries[CHANGE_PIN_PAGE_TITLE]; }
            set { entries[CHANGE_PIN_PAGE_TITLE] = value; }
        }

        /// <summary>
        /// Property <c>ChangePinPageHeader</c> is the text of the header div of the change PIN form.
        /// </summary>
        public string ChangePinPageHeader
        {
            get { return entries[CHANGE_PIN_PAGE_HEADER]; }
            set { entries[CHANGE_PIN_PAGE_HEADER] = value; }
        }

        /// <summary>
        /// Property <c>ChangePinPageFooter</c> is the text of the footer div of the change PIN form.
        /// </summary>
        public string ChangePinPageFooter 
        {
            get { return entries[CHANGE_PIN_PAGE_FOOTER]; }
            set { entries[CHANGE_PIN_PAGE_FOOTER] = value; }
        }

        /// <summary>
        /// Property <c>ChangePinError</c> is the text displayed when the Swivel server reports that the PIN could not be updated. For example, 'PIN Change failed'.
        /// </summary>
        public string ChangePinError 
        {
            get { return entries[CHANGE_PIN_FAILED]; }
            set { entries[CHANGE_PIN_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>OldPassword</c> is the text of the label for the Old Password field on the Change Password page.
        /// </summary>
        public string OldPassword 
        {
            get { return entries[OLD_PASSWORD]; }
            set { entries[OLD_PASSWORD] = value; }
        }

        /// <summary>
        /// Property <c>NewPassword1</c> is the text of the label for the New Password field on the Change Password page.
        /// </summary>
        public string NewPassword1 
        {
            get { return entries[NEW_PASSWORD1]; }
            set { entries[NEW_PASSWORD1] = value; }
        }

        /// <summary>
        /// Property <c>NewPassword2</c> is the text of the label for the New Password confirmation field on the Change Password page.
        /// </summary>
        public string NewPassword2 
        {
            get { return entries[NEW_PASSWORD2]; }
            set { entries[NEW_PASSWORD2] = value; }
        }

        /// <summary>
        /// Property <c>ChangePasswordButton</c> is the text of the label on the change password button on the login page.
        /// </summary>
        public string ChangePasswordButton 
        {
            get { return entries[CHANGE_PASSWORD]; }
            set { entries[CHANGE_PASSWORD] = value; }
        }

        /// <summary>
        /// Property <c>ChangePasswordPageTitle</c> is the text of the <title> element of the Change Password page.
        /// </summary>
        public string ChangePasswordPageTitle 
        {
            get { return entries[CHANGE_PASSWORD_PAGE_TITLE]; }
            set { entries[CHANGE_PASSWORD_PAGE_TITLE] = value; }
        }

        /// <summary>
        /// Property <c>ChangePasswordPageHeader</c> is the text of the header div of the change password form.
        /// </summary>
        public string ChangePasswordPageHeader
        {
            get { return entries[CHANGE_PASSWORD_PAGE_HEADER]; }
            set { entries[CHANGE_PASSWORD_PAGE_HEADER] = value; }
        }

        /// <summary>
        /// Property <c>ChangePasswordPageFooter</c> is the text of the footer div of the change password form.
        /// </summary>
        public string ChangePasswordPageFooter
        {
            get { return entries[CHANGE_PASSWORD_PAGE_FOOTER]; }
            set { entries[CHANGE_PASSWORD_PAGE_FOOTER] = value; }
        }

        /// <summary>
        /// Property <c>ChangePasswordError</c> is the text displayed when the Swivel server reports that the Password could not be updated.
        /// For example, 'Password Change failed'.
        /// </summary>
        public string ChangePasswordError 
        {
            get { return entries[CHANGE_PASSWORD_FAILED]; }
            set { entries[CHANGE_PASSWORD_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>ChangePasswordDisabled</c> is the text displayed when the Agent settings prevent Password changes.
        /// For example, 'Password Change is disabled'.
        /// </summary>
        public string ChangePasswordDisabled
        {
            get { return entries[CHANGE_PASSWORD_DISABLED]; }
            set { entries[CHANGE_PASSWORD_DISABLED] = value; }
        }

        /// <summary>
        /// Property <c>UserNotFound</c> is the text displayed as an authentication failure reason when the Swivel server cannot find the given username.
        /// For example, 'User "{0}" not found'.
        /// </summary>
        public string UserNotFound
        {
            get { return entries[USER_UNKNOWN]; }
            set { entries[USER_UNKNOWN] = value; }
        }

        /// <summary>
        /// Property <c>IncorrectOldPassword</c> is the displayed when the Swivel server reports that the supplied old password is incorrect.
        /// For example, 'The old password is incorrect'.
        /// </summary>
        public string IncorrectOldPassword 
        {
            get { return entries[INCORRECT_PASSWORD]; }
            set { entries[INCORRECT_PASSWORD] = value; }
        }

        /// <summary>
        /// Property <c>PasswordPolicyError</c> is the text displayed when the Swivel server reports that the supplied new password does not comply with the password policy.
        /// For example, 'The new password does not meet the password policy. Possible reasons are:<br/>Too short<br/>Not complex enough<br/>Re-use of previous password<br/>Change too soon after previous change'.
        /// </summary>
        public string PasswordPolicyError 
        {
            get { return entries[PASSWORD_POLICY_ERROR]; }
            set { entries[PASSWORD_POLICY_ERROR] = value; }
        }

        /// <summary>
        /// Property <c>UsernameMissing</c> is the text displayed when the user does not complete the username field on the login page.
        /// For example, 'No username has been entered'.
        /// </summary>
        public string UsernameMissing 
        {
            get { return entries[USERNAME_MISSING]; }
            set { entries[USERNAME_MISSING] = value; }
        }

        /// <summary>
        /// Property <c>PasswordMissing</c> is the text displayed when the user does not complete the password field on the login page.
        /// For example, 'No password has been entered'.
        /// </summary>
        public string PasswordMissing 
        {
            get { return entries[PASSWORD_MISSING]; }
            set { entries[PASSWORD_MISSING] = value; }
        }

        /// <summary>
        /// Property <c>OtcMissing</c> is the text displayed when the user does not complete the one-time code field on the login page.
        /// For example, 'No one-time code has been entered'.
        /// </summary>
        public string OtcMissing 
        {
            get { return entries[OTC_MISSING]; }
            set { entries[OTC_MISSING] = value; }
        }

        /// <summary>
        /// Property <c>ResetCode</c> is the text of the label for the reset code field on the PIN/Password reset page.
        /// </summary>
        public string ResetCode
        {
            get { return entries[RESET_CODE]; }
            set { entries[RESET_CODE] = value; }
        }

        /// <summary>
        /// Property <c>GetResetCodeButton</c> is the text of the label on the button on the reset page used for initialising a PIN/Password reset.
        /// For example, 'Get Reset Code'.
        /// </summary>
        public string GetResetCodeButton 
        {
            get { return entries[RESET_CODE_BUTTON]; }
            set { entries[RESET_CODE_BUTTON] = value; }
        }

        /// <summary>
        /// Property <c>ResetButton</c> is the text of the label on the button on the reset page used for requesting a PIN/Password reset.
        /// For example, 'Reset'.
        /// </summary>
        public string ResetButton 
        {
            get { return entries[RESET_BUTTON]; }
            set { entries[RESET_BUTTON] = value; }
        }

        /// <summary>
        /// Property <c>ResetCancelButton</c> is the text displayed on the button used to exit the PIN/Password reset button without resetting.
        /// For example, 'Cancel'.
        /// </summary>
        public string ResetCancelButton 
        {
            get { return entries[RESET_CANCEL_BUTTON]; }
            set { entries[RESET_CANCEL_BUTTON] = value; }
        }

        /// <summary>
        /// Property <c>ResetCloseButton</c> is the text displayed on the button used to navigate away from the PIN/Password reset page after the reset attempt.
        /// For example, 'Close'.
        /// </summary>
        public string ResetCloseButton 
        {
            get { return entries[RESET_CLOSE_BUTTON]; }
            set { entries[RESET_CLOSE_BUTTON] = value; }
        }

        /// <summary>
        /// Property <c>ResetPageTitle</c> is the text contained within the <title> element of the PIN/Password reset page.
        /// </summary>
        public string ResetPageTitle 
        {
            get { return entries[RESET_PAGE_TITLE]; }
            set { entries[RESET_PAGE_TITLE] = value; }
        }

        /// <summary>
        /// Property <c>ResetPageHeader</c> is the text contained within the PIN/Password reset form header div.
        /// </summary>
        public string ResetPageHeader 
        {
            get { return entries[RESET_PAGE_HEADER]; }
            set { entries[RESET_PAGE_HEADER] = value; }
        }

        /// <summary>
        /// Property <c>ResetPageFooter</c> is the text contained within the PIN/Password reset form footer div.
        /// </summary>
        public string ResetPageFooter 
        {
            get { return entries[RESET_PAGE_FOOTER]; }
            set { entries[RESET_PAGE_FOOTER] = value; }
        }

        /// <summary>
        /// Property <c>ResetPinSuccess</c> is the text displayed on the reset page when the user successfully completes the PIN reset.
        /// For example, 'PIN reset for user "{0}"'.
        /// </summary>
        public string ResetPinSuccess 
        {
            get { return entries[RESET_PIN_SUCCESS]; }
            set { entries[RESET_PIN_SUCCESS] = value; }
        }

        /// <summary>
        /// Property <c>ResetPasswordSuccess</c> is the text displayed on the reset page when the user successfully completes the password reset.
        /// For example, 'Password reset for user "{0}"'.
        /// </summary>
        public string ResetPasswordSuccess 
        {
            get { return entries[RESET_PASSWORD_SUCCESS]; }
            set { entries[RESET_PASSWORD_SUCCESS] = value; }
        }

        /// <summary>
        /// Property <c>ResetPinFailed</c> is the text displayed on the reset page when the PIN reset fails for the given user.
        /// For example, 'PIN reset failed for user "{0}": {1}'.
        /// </summary>
        public string ResetPinFailed 
        {
            get { return entries[RESET_PIN_FAILED]; }
            set { entries[RESET_PIN_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>ResetPasswordFailed</c> is the text displayed on the reset page when the password reset fails for the given user.
        /// For example, 'Password reset failed for user "{0}": {1}'.
        /// </summary>
        public string ResetPasswordFailed 
        {
            get { return entries[RESET_PASSWORD_FAILED]; }
            set { entries[RESET_PASSWORD_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>ResetPasswordAlert</c> is the content of the email message sent to the user when the password is successfully reset.
        /// For example, 'Your password has been reset to "{0}"'.
        /// </summary>
        public string ResetPasswordAlert 
        {
            // Stored under the name "reset_pin_alert", which is the name used in saved files.
            get { return entries[RESET_PWD_ALERT]; }
            set { entries[RESET_PWD_ALERT] = value; }
        }

        /// <summary>
        /// Property <c>ResetPasswordSendFailed</c> is the text displayed on the reset page when the password is reset but the email alert fails to be sent.
        /// For example, 'Password reset for user "{0}", but email was not sent'.
        /// </summary>
        public string ResetPasswordSendFailed 
        {
            get { return entries[RESET_PASSWORD_SEND_FAILED]; }
            set { entries[RESET_PASSWORD_SEND_FAILED] = value; }
        }

        /// <summary>
        /// Property <c>ForwardLink</c> is the text to accompany the link to the originally requested page being displayed on the PIN/Password reset form.
        /// For example, 'Click <a href='{0}'>here</a> to continue'.
        /// </summary>
        public string ForwardLink 
        {
            // The {0} is placed inside an href attribute, so custom text should keep it within the
            // quotes.
            get { return entries[FORWARD_LINK_TEXT]; }
            set { entries[FORWARD_LINK_TEXT] = value; }
        }

        /// <summary>
        /// Property <c>ForgottenPin</c> is the text to initiate a PIN reset link on the credential provider tile. 
        /// </summary>
        public string ForgottenPin 
        {
            get { return entries[FORGOTTEN_PIN]; }
            set { entries[FORGOTTEN_PIN] = value; }
        }

        /// <summary> 
        /// Property <c>ForgottenPassword</c> is the text to initiate a password reset link on the credential provider tile.
        /// </summary>
        public string ForgottenPassword 
        {
            get { return entries[FORGOTTEN_PASSWORD]; }
            set { entries[FORGOTTEN_PASSWORD] = value; }
        }

        /// <summary>
        /// Property <c>ForgottenPinOrPassword</c> is the text to initiate a combined PIN and password reset link on the credential provider tile.
        /// </summary>
        public string ForgottenPinOrPassword 
        {
            get { return entries[FORGOTTEN_PIN_PASSWORD]; }
            set { entries[FORGOTTEN_PIN_PASSWORD] = value; }
        }

        /// <summary>
        /// Returns a custom string for a specific message if it exists.
        /// </summary>
        /// <param name="message">The message to get custom text for.</param>
        /// <returns>If a custom version of the message exists it is returned, otherwise the original message is returned.</returns>
        public string GetText(string message)
        {
            // Null and empty messages both map to an empty string rather than to null.
            if (string.IsNullOrEmpty(message))
            {
                return "";
            }
            // Callers pass the code without the prefix. For example, "AGENT_ERROR_PIN_SIZE" looks
            // up "__AGENT_ERROR_PIN_SIZE", which by default gives "That PIN is not long enough".
            string key = "__" + message;
            if (!entries.ContainsKey(key))
            {
                // Unknown messages pass through unchanged, so server text with no custom wording
                // is still shown.
                return message;
            }
            return entries[key];
        }

        /// <summary>
        /// Property <c>ResetDisabled</c> is the text displayed on the reset page (shouldn't be able to get there!) when resetting is disabled in the Agent settings.
        /// For example, 'PIN/Password reset is not enabled'.
        /// </summary>
        public string ResetDisabled
        {
            get { return entries[RESET_DISABLED]; }
            set { entries[RESET_DISABLED] = value; }
        }
    }
}
