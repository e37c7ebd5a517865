/*
 * Installs, upgrades and removes the web parts of a SharePoint authentication add-on. It copies
 * the install folder's "web" tree into site folders, puts three assemblies into the GAC and runs
 * iisreset. It edits a site's web.config to add a membership provider, a connection string,
 * SafeControl entries, an HTTP module and an appSettings node, and it manages a Windows file share
 * through WMI. Each web.config edit loads the file through ParseWebConfig, sets a dirty flag
 * whenever it changes the tree, and saves only when that flag is set. Upgrade chains the steps:
 * stop IIS, delete stale GAC version folders, install into the GAC, then copy files and register
 * the filter for each stored site location, and finally start IIS. Many failures are shown in
 * message boxes instead of being thrown, so callers keep going after them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.EnterpriseServices.Internal;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using com.cydalix.client;
using com.cydalix.config.Properties;
using System.Xml.XPath;

namespace com.cydalix.config
{
    /// <summary>
    /// Static helper holding the install and uninstall steps; every member is static, and several
    /// steps report failure only through a message box, so a caller cannot tell from a return value
    /// whether a step worked.
    /// </summary>
    public class ConfigUtil
    {
        private const string IIS_RESET = "iisreset";
        /// <summary>
        /// Begins with a backslash so it can be appended straight to a site folder path that has no
        /// trailing separator, as UpdateLocation does.
        /// </summary>
        public const string WEB_CONFIG = "\\web.config";
        private const string SOURCE_FOLDER = "web";
        private const string SWIVEL_CLIENT = "AuthControlClient";
        private const string SWIVEL_LOGIN = "AuthControlLogin";
        private const string SWIVEL_FILTER = "AuthControlSharePointFilter";
        /// <summary>
        /// Used both as the PublicKeyToken in the SafeControl assembly names and as the suffix of
        /// the GAC version folder names that UninstallOldGac keeps.
        /// </summary>
        private const string PUBLIC_KEY = "7410363c6f9a59d4";

        private const string LOGIN_NAMESPACE = "com.cydalix.login";
        private const string CLIENT_NAMESPACE = "com.cydalix.client";
        /// <summary>
        /// Appended to the parent of the system folder in UninstallOldGac, so it must start with a
        /// backslash.
        /// </summary>
        private const string GAC_FOLDER = "\\assembly\\GAC_MSIL";
        private const string VERSION_NAME = ", Version=";
        private const string PKT_NAME = ", Culture=neutral, PublicKeyToken=";

        /// <summary>
        /// Differs from SWIVEL_FILTER only in letter case; RegisterFilter and UnregisterFilter look
        /// the module up by SWIVEL_FILTER with OrdinalIgnoreCase, so a module added under this name
        /// is found again on later runs and is not added twice.
        /// </summary>
        private const string HTTP_MODULE_NAME = "AuthControlSharepointFilter";
        private const string HTTP_MODULE_TYPE = "com.cydalix.sharepoint.SharepointFilter";

        /// <summary>
        /// Version of the running configuration assembly. The same number is written into the
        /// SafeControl entries for the client and login assemblies and decides which GAC folder
        /// UninstallOldGac keeps.
        /// </summary>
        private static string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        private static string ClientAssemblyName
        {
            get
            {
                return SWIVEL_CLIENT + VERSION_NAME + Version + PKT_NAME + PUBLIC_KEY;
            }
        }
        private static string LoginAssemblyName
        {
            get
            {
                return SWIVEL_LOGIN + VERSION_NAME + Version + PKT_NAME + PUBLIC_KEY;
            }
        }
        private static string AssemblyFolder
        {
            get
            {
                return Version + "__" + PUBLIC_KEY;
            }
        }

        /// <summary>
        /// Private constructor so the class is never instantiated.
        /// </summary>
        private ConfigUtil()
        {
        }

        /// <summary>
        /// Copies the web files, then registers the filter in that folder's web.config. CopyFiles
        /// gives no result back, so registration still runs after a failed copy, and it fails on
        /// its own if web.config is missing.
        /// </summary>
        public static void UpdateLocation(string newLocation, SharePointSettings sharePointSettings, SwivelSettings pinsafeSettings, bool? requiresSwivel)
        {
            CopyFiles(newLocation);
            RegisterFilter(newLocation + WEB_CONFIG, sharePointSettings, pinsafeSettings, requiresSwivel);
        }

        /// <summary>
        /// Checks the target first and then the source, showing a message and returning for
        /// whichever is missing; CopyAllFiles checks again because it calls itself for each
        /// subfolder.
        /// </summary>
        public static void CopyFiles(string location)
        {
            if (!Directory.Exists(location))
            {
                MessageBox.Show(string.Format(Resources.Location_Not_Found, location), Resources.Copy_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string source = GetWebSource();
            if (!Directory.Exists(source))
            {
                MessageBox.Show(string.Format(Resources.Location_Not_Found, source), Resources.Copy_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CopyAllFiles(source, location);
        }

        /// <summary>
        /// Source folder for the web files. A stored install folder "C:\App" becomes "C:\App\web".
        /// With no stored folder, the executable's folder is used, so "C:\App\tool.exe" also gives
        /// "C:\App\web". A path whose last backslash is at index 0 or missing leaves just "web",
        /// which is relative to the current directory.
        /// </summary>
        private static string GetWebSource()
        {
            string source = SwivelSettings.SettingsFromStorage.InstallFolder;
            if (string.IsNullOrEmpty(source))
            {
                source = Application.ExecutablePath;
                int idx = source.LastIndexOf('\\');
                source = idx > 0 ? source.Substring(0, idx + 1)
                                    : "";
            }
            else if (!source.EndsWith(Path.DirectorySeparatorChar.ToString()))
                source += Path.DirectorySeparatorChar;

            source += SOURCE_FOLDER;
            return source;
        }

        /// <summary>
        /// Recursively mirrors source into location. Subfolders come first and are created when
        /// missing, then files are copied with overwrite. The piece cut at the last separator keeps
        /// that separator, so source "C:\App\web\bin" with location "D:\site" gives "D:\site\bin";
        /// a location ending in a separator would therefore gain a second one.
        /// </summary>
        private static void CopyAllFiles(string source, string location)
        {
            if (!Directory.Exists(source))
            {
                MessageBox.Show(string.Format(Resources.Location_Not_Found, source), Resources.Copy_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!Directory.Exists(location))
            {
                MessageBox.Show(string.Format(Resources.Location_Not_Found, location), Resources.Copy_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            foreach (string directory in Directory.GetDirectories(source))
            {
                int idx = directory.LastIndexOf(Path.DirectorySeparatorChar);
                string newLocation = location
                    + (idx < 0 ? "\\" + directory : directory.Substring(idx));
                if (!Directory.Exists(newLocation))
                {
                    Directory.CreateDirectory(newLocation);
                }
                CopyAllFiles(directory, newLocation);
            }

            // Files are copied after the subfolders, and a failed copy only shows its message, so
            // the remaining files are still tried.
            foreach (string file in Directory.GetFiles(source))
            {
                int idx = file.LastIndexOf(Path.DirectorySeparatorChar);
                string newFile = location
                    + (idx < 0 ? "\\" + file : file.Substring(idx));

                try
                {
                    // Overwrite is true, so files already in the site are replaced by the source
                    // copies.
                    File.Copy(file, newFile, true);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Resources.Error_Copying_File, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
        }

        /// <summary>
        /// Runs "iisreset /start" and blocks until it exits; its exit code is not read, so a failed
        /// start goes unnoticed here.
        /// </summary>
        public static void StartIIS()
        {
            Process iisProcess = new Process
            {
                StartInfo =
                {
                    FileName = IIS_RESET,
                    Arguments = "/start"
                }
            };
            iisProcess.Start();
            iisProcess.WaitForExit();
        }

        /// <summary>
        /// Runs "iisreset /stop" and blocks until it exits, with the same unchecked exit code as
        /// StartIIS.
        /// </summary>
        public static void StopIIS()
        {
            Process iisProcess = new Process
            {
                StartInfo =
                {
                    FileName = IIS_RESET,
                    Arguments = "/stop"
                }
            };
            iisProcess.Start();
            iisProcess.WaitForExit();
        }

        /// <summary>
        /// Restarts IIS without forcing it. Process.Start returning null is treated as failure, and
        /// success is reported once iisreset has exited, whatever its exit code.
        /// </summary>
        public static void RestartIIS()
        {
            Process iisProcess = Process.Start(IIS_RESET, "/noforce");
            if (iisProcess != null)
            {
                iisProcess.WaitForExit();
                MessageBox.Show(Resources.IIS_RESTARTED, Resources.HEADING_RESTART_IIS, MessageBoxButtons.OK);
            }
            else
            {
                MessageBox.Show(Resources.IIS_RESET_FAILED, Resources.HEADING_RESTART_IIS, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Installs the client, filter and login DLLs from location into the GAC through
        /// Publish.GacInstall. A missing trailing backslash is added first, so "C:\App" gives
        /// "C:\App\AuthControlClient.dll". Only SecurityException is caught, and it stops the
        /// remaining installs; any other exception reaches the caller.
        /// </summary>
        public static void InstallGac(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return;
            }

            if (!location.EndsWith("\\"))
            {
                location += "\\";
            }

            try
            {
                var publish = new Publish();
                string dll = location + SWIVEL_CLIENT + ".dll";
                publish.GacInstall(dll);
                dll = location + SWIVEL_FILTER + ".dll";
                publish.GacInstall(dll);
                dll = location + SWIVEL_LOGIN + ".dll";
                publish.GacInstall(dll);
            }
            catch(SecurityException)
            {
                MessageBox.Show(Resources.Security_Error);
            }
        }

        /// <summary>
        /// Removes the same three DLLs from the GAC, starting with the filter. A SecurityException
        /// stops the remaining removals and shows a message.
        /// </summary>
        public static void UninstallGac(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return;
            }

            if (!location.EndsWith("\\"))
            {
                location += "\\";
            }

            try
            {
                var publish = new Publish();
                string dll = location + SWIVEL_FILTER + ".dll";
                publish.GacRemove(dll);
                dll = location + SWIVEL_CLIENT + ".dll";
                publish.GacRemove(dll);
                dll = location + SWIVEL_LOGIN + ".dll";
                publish.GacRemove(dll);
            }
            catch (SecurityException)
            {
                MessageBox.Show(Resources.Security_Error);
            }
        }

        private static void UninstallOldGac(string assembly)
        {
            if (!Directory.Exists(assembly))
            {
                return;
            }

            var assemblyFolder = new DirectoryInfo(assembly);
            IEnumerable<DirectoryInfo> toDelete = assemblyFolder.GetDirectories().Where(directory => string.Compare(directory.Name, AssemblyFolder, StringComparison.OrdinalIgnoreCase) != 0);

            foreach( DirectoryInfo directory in toDelete )
            {
                directory.Delete(true);
            }
        }

        /// <summary>
        /// Applies the single-folder cleanup to each of the three assemblies under GAC_MSIL, and
        /// returns without doing anything when that folder cannot be found.
        /// </summary>
        private static void UninstallOldGac()
        {
            string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System); 
            int idx = systemFolder.LastIndexOf('\\');
            // The GAC folder is found as a sibling of the system folder. For example,
            // "C:\Windows\System32" is cut at its last backslash to "C:\Windows", which gives
            // "C:\Windows\assembly\GAC_MSIL". A system folder without one means no GAC folder.
            string gacFolder = idx < 0 ? "" : systemFolder.Substring(0, idx) + GAC_FOLDER;
            if( idx < 0 || !Directory.Exists(gacFolder) )
            {
                return;
            }

            UninstallOldGac(gacFolder + "\\" + SWIVEL_FILTER);
            UninstallOldGac(gacFolder + "\\" + SWIVEL_CLIENT);
            UninstallOldGac(gacFolder + "\\" + SWIVEL_LOGIN);
        }

        /// <summary>
        /// Takes a web.config path and removes what RegisterFilter adds to SharePoint and modules:
        /// the first SafeControl whose Assembly starts with the client name, the first whose
        /// Assembly starts with the login name, and the first modules "add" whose name equals the
        /// filter name. The provider, connection string and appSettings are left alone. A missing
        /// file means nothing to do.
        /// </summary>
        public static void UnregisterFilter(string location)
        {
            if (!File.Exists(location))
            {
                return;
            }

            bool dirty = false;
            var doc = new XmlDocument();
            try
            {
                doc.Load(location);
                XmlElement root = doc.DocumentElement;
                if (root != null)
                {
                    XmlElement child;

                    // Remove SafeControl entries
                    XmlElement sharepoint = root["SharePoint"];
                    if( sharepoint != null)
                    {
                        child = sharepoint["SafeControls"];
                        if (child != null)
                        {
                            // GetElementsByTagName returns a live list, so matches are only
                            // remembered during the loop and removed after it ends.
                            XmlNodeList list = child.GetElementsByTagName("SafeControl");
                            XmlElement clientElem = null;
                            XmlElement loginElem = null;
                            foreach (XmlElement elem in list)
                            {
                                string asmName = elem.GetAttribute("Assembly");
                                if (asmName.ToLower().StartsWith(SWIVEL_CLIENT.ToLower()))
                                {
                                    clientElem = elem;
                                    dirty = true;
                                    if (loginElem != null)
                                    {
                                        break;
                                    }
                                }
                                else if (asmName.ToLower().StartsWith(SWIVEL_LOGIN.ToLower()))
                                {
                                    loginElem = elem;
                                    dirty = true;
                                    if (clientElem != null)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (clientElem != null)
                            {
                                child.RemoveChild(clientElem);
                            }
                            if (loginElem != null)
                            {
                                child.RemoveChild(loginElem);
                            }
                        }
                    }

                    // Remove Sharepoint HTTP Module
                    XmlElement webServer = root["system.webServer"];
                    if( webServer != null )
                    {
                        child = webServer["modules"];
                        if (child != null)
                        {
                            XmlNodeList list = child.GetElementsByTagName("add");
                            XmlElement moduleElem = null;
                            // Only the first module whose name matches the filter name, ignoring
                            // case, is taken; the loop breaks right after it.
                            foreach (XmlElement elem in from XmlElement elem in list
                                                        let name = elem.GetAttribute("name")
                                                        where String.Compare(name, SWIVEL_FILTER, StringComparison.OrdinalIgnoreCase) == 0
                                                        select elem)
                            {
                                moduleElem = elem;
                                dirty = true;
                                break;
                            }
                            if (moduleElem != null)
                            {
                                child.RemoveChild(moduleElem);
                            }
                        }
                    }
                }

                // The file is rewritten only when an element was actually removed.
                if( dirty )
                {
                    doc.Save(location);
                }
            }
            catch (Exception e)
            {
                // Load, edit and save errors all end here and show the full exception text.
                MessageBox.Show(e.ToString(), Resources.Uninstall_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds or updates only the membership provider and connection string in the web.config at
        /// location. A missing file leaves doc null, and invalid XML leaves doc set but root null;
        /// in both cases nothing is edited and errorMessage is shown. Load and save failures other
        /// than invalid XML are shown as well.
        /// </summary>
        public static void RegisterProvider(string location, SharePointSettings sharePointSettings)
        {
            try
            {
                XmlDocument doc;
                XmlElement root;
                string errorMessage;
                bool dirty = ParseWebConfig(location, out doc, out root, out errorMessage);
                if (doc != null && root != null)
                {
                    // Combined with |= so that a root element created by ParseWebConfig still
                    // causes a save when the provider step changes nothing.
                    dirty |= RegisterProvider(doc, root, sharePointSettings);

                    if (dirty && errorMessage == null)
                    {
                        try
                        {
                            doc.Save(location);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.ToString(),
                                            string.Format(Resources.SAVE_FAILED, location),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }
                    }
                }
                if (errorMessage != null)
                {
                    MessageBox.Show(errorMessage, Resources.REGISTER_PROVIDER_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), Resources.REGISTER_PROVIDER_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Makes sure system.web/membership/providers exists, and that a provider "add" with the
        /// current name exists. It removes the one with the old name and makes sure
        /// connectionStrings holds an "add" with the current name and the configured connection
        /// string. It returns true when the tree changed. An existing provider with the current
        /// name keeps its attributes, while an existing connection string has its value brought up
        /// to date.
        /// </summary>
        private static bool RegisterProvider(XmlDocument doc, XmlElement root, SharePointSettings sharePointSettings)
        {
            bool dirty = false;

            // Check for system.web node and create if not found
            XmlElement systemWeb = root["system.web"];
            if (systemWeb == null)
            {
                systemWeb = doc.CreateElement("system.web");
                root.AppendChild(systemWeb);
                dirty = true;
            }

            // Check for membership node and create if not found
            XmlElement membership = systemWeb["membership"];
            if (membership == null)
            {
                membership = doc.CreateElement("membership");
                systemWeb.AppendChild(membership);
                dirty = true;
            }

            // Check for providers node and create if not found
            XmlElement providers = membership["providers"];
            if (providers == null)
            {
                providers = doc.CreateElement("providers");
                membership.AppendChild(providers);
                dirty = true;
            }

            // find provider node
            XmlNodeList providerList = providers.GetElementsByTagName("add");
            bool found = false;
            XmlElement oldElem = null;
            string provider = sharePointSettings.ProviderName;
            string oldProvider = sharePointSettings.OldProviderName;
            bool checkOldProvider = !string.IsNullOrEmpty(oldProvider);
            // Stops once the current provider is found and either the old one has also been found
            // or there is no old name to look for. For example, with current "A", old "B" and
            // entries in the order B, A, the loop stops at A with B marked for removal. If the old
            // name equals the current one, the first branch always wins, so nothing is removed.
            foreach (XmlElement providerElem in providerList)
            {
                string name = providerElem.GetAttribute("name");
                if( String.Compare(name, provider, StringComparison.OrdinalIgnoreCase) == 0 )
                {
                    found = true;
                }
                else if (checkOldProvider && String.Compare(name, oldProvider, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    oldElem = providerElem;
                }
                if (found)
                {
                    if (oldElem != null)
                    {
                        break;
                    }
                    if (!checkOldProvider) // if not checking old values then we are done
                    {
                        break;
                    }
                }
            }

            // The old provider is removed after the loop so that the live node list is not changed
            // while it is being enumerated.
            if (oldElem != null)
            {
                providers.RemoveChild(oldElem);
                dirty = true;
            }

            // A new provider is appended at the end of providers. Its type comes from the
            // application setting ProviderStrongName, and enableSearchMethods is always "true".
            if (!found)
            {
                string asmName = Settings.Default.ProviderStrongName;
                string attributeMapUsername = sharePointSettings.UsernameAttr;
                XmlElement providerElem = doc.CreateElement("add");
                providerElem.SetAttribute("name", provider);
                providerElem.SetAttribute("type", asmName);
                providerElem.SetAttribute("connectionStringName", sharePointSettings.ConnectionStringName);
                providerElem.SetAttribute("enableSearchMethods", "true");
                providerElem.SetAttribute("attributeMapUsername", attributeMapUsername);
                providers.AppendChild(providerElem);
                dirty = true;
            }

            // add connectionString if not found
            XmlElement connectionStrings = root["connectionStrings"];
            // A new connectionStrings node is placed in front of system.web, which is a direct
            // child of root at this point because the code above found or created it there.
            if (connectionStrings == null)
            {
                connectionStrings = doc.CreateElement("connectionStrings");
                root.InsertBefore(connectionStrings, systemWeb);
                dirty = true;
            }

            XmlNodeList connectionList = connectionStrings.GetElementsByTagName("add");
            string cs = sharePointSettings.ConnectionStringName;
            string oldCs = sharePointSettings.OldConnectionStringName;
            bool checkOldCs = !string.IsNullOrEmpty(oldCs);
            oldElem = null;
            XmlElement csElem = null;
            // Same stopping rule as the provider loop: stop when the current name is found and the
            // old one is found or not sought.
            foreach (XmlElement element in connectionList)
            {
                string value = element.GetAttribute("name");
                if (String.Compare(value, cs, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    csElem = element;
                }
                // An element with the current name is kept, even when the old name is the same.
                else if (checkOldCs && String.Compare(oldCs, value, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    oldElem = element;
                }
                if (csElem != null)
                {
                    if (oldElem != null)
                    {
                        break;
                    }
                    if (!checkOldCs) // if not checking old values then we are done
                    {
                        break;
                    }
                }
            }
            // Removed only after the loop, for the same live-list reason as the provider removal.
            if (oldElem != null)
            {
                connectionStrings.RemoveChild(oldElem);
                dirty = true;
            }

            if (csElem == null)
            {
                csElem = doc.CreateElement("add");
                csElem.SetAttribute("name", cs);
                csElem.SetAttribute("connectionString", sharePointSettings.ConnectionString);
                connectionStrings.AppendChild(csElem);
                dirty = true;
            }
            else if (String.Compare(sharePointSettings.ConnectionString, csElem.GetAttribute("connectionString"), StringComparison.Ordinal) != 0)
            {
                csElem.SetAttribute("connectionString", sharePointSettings.ConnectionString);
                dirty = true;
            }

            return dirty;
        }

        // return true if element created - doesn't mean signifcant change, must be handled by code, e.g. adding an 'authentication' node,
        // so that an 'authmode' node can be added to it, need to know if the 'authentication node' was created.
        private static bool ParseWebConfig(string location, out XmlDocument doc, out XmlElement root, out string errorMessage) 
        {
            // The out values start as null so callers can tell how it failed. Missing file means
            // doc is null. Invalid XML means doc is set but root is null. Both set errorMessage
            // and return false, and other load exceptions pass to the caller.
            doc = null;
            root = null;
            errorMessage = null;
            if (File.Exists(location))
            {
                bool dirty = false;
                doc = new XmlDocument();
                try
                {
                    doc.Load(location);
                }
                catch (XmlException)
                {
                    errorMessage = "\"" + location + "\" is not a valid XML file";
                    return false;
                }
                root = doc.DocumentElement;
                if (root == null)
                {
                    // A document that loads without a root element gets an empty "configuration"
                    // root, and only this case returns true.
                    root = doc.CreateElement("configuration");
                    doc.AppendChild(root);
                    dirty = true;
                }
                return dirty;
            }
            errorMessage = "The file \"" + location + "\" does not exist";
            return false;
        }


        /// <summary>
        /// Registers everything in the web.config at location, in order: provider and connection
        /// string, the two SafeControl entries, the HTTP module, and an empty appSettings node if
        /// absent. The file is saved only when something changed, and then the settings object's
        /// own SaveSettings gets the same path. A parse error returns before anything is touched.
        /// </summary>
        public static void RegisterFilter(string location, SharePointSettings sharePointSettings, SwivelSettings pinsafeSettings, bool? requiresSwivel)
        {
            try
            {
                XmlDocument doc;
                XmlElement root;
                string errorMessage;
                bool dirty = ParseWebConfig(location, out doc, out root, out errorMessage);
                if (errorMessage != null)
                {
                    MessageBox.Show(errorMessage, Resources.REGISTER_FILTER_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                // Unlike the public RegisterProvider, no save happens here; the provider changes
                // are written with the rest below.
                dirty |= RegisterProvider(doc, root, sharePointSettings);

                // Check for SharePoint node and create if not found
                XmlElement sharepointElem = root["SharePoint"];
                if (sharepointElem == null)
                {
                    sharepointElem = doc.CreateElement("SharePoint");
                    root.AppendChild(sharepointElem);
                    dirty = true;
                }

                // Check for SafeControl node and create if not found
                XmlElement safeControls = sharepointElem["SafeControls"];
                if (safeControls == null)
                {
                    safeControls = doc.CreateElement("SafeControls");
                    sharepointElem.AppendChild(safeControls);
                    dirty = true;
                }

                // Check for Swivel SafeControl node and create if not found
                XmlNodeList list = safeControls.GetElementsByTagName("SafeControl");
                // Entries are matched by assembly-name prefix, so an existing entry naming an
                // older version counts as found and is not replaced with the current
                // ClientAssemblyName or LoginAssemblyName.
                bool foundClientNode = false;
                bool foundLoginNode = false;
                foreach (XmlElement elem in list)
                {
                    string asmName = elem.GetAttribute("Assembly");
                    if (asmName.ToLower().StartsWith(SWIVEL_CLIENT.ToLower()))
                    {
                        foundClientNode = true;
                    }
                    else if (asmName.ToLower().StartsWith(SWIVEL_LOGIN.ToLower()))
                    {
                        foundLoginNode = true;
                    }
                    if (foundClientNode && foundLoginNode)
                    {
                        break;
                    }
                }

                // TypeName "*" with Safe "True" covers every type in the given namespace of that
                // assembly.
                if (!foundClientNode)
                {
                    XmlElement safeControl = doc.CreateElement("SafeControl");
                    safeControl.SetAttribute("Assembly", ClientAssemblyName);
                    safeControl.SetAttribute("Namespace", CLIENT_NAMESPACE);
                    safeControl.SetAttribute("TypeName", "*");
                    safeControl.SetAttribute("Safe", "True");
                    safeControls.AppendChild(safeControl);
                    dirty = true;
                }

                if (!foundLoginNode)
                {
                    XmlElement safeControl = doc.CreateElement("SafeControl");
                    safeControl.SetAttribute("Assembly", LoginAssemblyName);
                    safeControl.SetAttribute("Namespace", LOGIN_NAMESPACE);
                    safeControl.SetAttribute("TypeName", "*");
                    safeControl.SetAttribute("Safe", "True");
                    safeControls.AppendChild(safeControl);
                    dirty = true;
                }

                // Check for system.webServer node and create if not found
                XmlElement webServerElem = root["system.webServer"];
                if (webServerElem == null)
                {
                    webServerElem = doc.CreateElement("system.webServer");
                    root.AppendChild(webServerElem);
                    dirty = true;
                }

                // Check for modules node and create if not found
                XmlElement modulesElem = webServerElem["modules"];
                if (modulesElem == null)
                {
                    modulesElem = doc.CreateElement("modules");
                    webServerElem.AppendChild(modulesElem);
                    dirty = true;
                }

                // Check for Swivel HttpModule node. If not found then add it
                // before the FederatedAuthentication module, if present, so that
                // authentication is not processed before this module.
                XmlNodeList moduleElemList = modulesElem.GetElementsByTagName("add");
                // The loop breaks as soon as the filter is found. Otherwise it keeps the last
                // FederatedAuthentication module seen, so with several of those the filter goes
                // before the last one.
                bool foundHttpModule = false;
                XmlElement firstModuleElem = null;
                foreach (XmlElement moduleElem in moduleElemList)
                {
                    string name = moduleElem.GetAttribute("name");
                    if (String.Compare(name, SWIVEL_FILTER, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        foundHttpModule = true;
                        break;
                    }
                    if (String.Compare(name, "FederatedAuthentication", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        firstModuleElem = moduleElem;
                    }
                }

                if (!foundHttpModule)
                {
                    XmlElement filterModule = doc.CreateElement("add");
                    filterModule.SetAttribute("name", HTTP_MODULE_NAME);
                    filterModule.SetAttribute("type", HTTP_MODULE_TYPE);
                    // With modules [A, FederatedAuthentication, B] the result is [A, filter,
                    // FederatedAuthentication, B]; without that module the filter goes at the end.
                    if (firstModuleElem == null)
                    {
                        modulesElem.AppendChild(filterModule);
                    }
                    else
                    {
                        modulesElem.InsertBefore(filterModule, firstModuleElem);
                    }
                    dirty = true;
                }

                // Create applicationSettings node if needed
                XmlElement applicationSettings = root["appSettings"];
                if (applicationSettings == null)
                {
                    applicationSettings = doc.CreateElement("appSettings");
                    root.AppendChild(applicationSettings);
                    dirty = true;
                }

                // The bare catch swallows the save error and returns, so SaveSettings is not
                // reached after a failed write.
                if (dirty)
                {
                    try
                    {
                        doc.Save(location);
                    }
                    catch
                    {
                        MessageBox.Show(string.Format(Resources.SAVE_FAILED, location), Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // SaveSettings gets only the path, so the changes above have already been written
                // before it runs; its failure shows the same message as a failed save.
                if( !pinsafeSettings.SaveSettings(location, requiresSwivel) )
                {
                    MessageBox.Show(string.Format(Resources.SAVE_FAILED, location), Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), Resources.REGISTER_FILTER_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a share named "PINsafeSP" over SwivelSettings.CommonDataPath, stripping one
        /// trailing backslash, so "C:\Data\" becomes "C:\Data". An existing share with that name is
        /// left as it is, even if it points elsewhere, and a warning is shown instead.
        /// </summary>
        public static void CreateShare()
        {
            string path = SwivelSettings.CommonDataPath;
            if( path.EndsWith("\\"))
            {
                path = path.Substring(0, path.Length - 1);
            }
            // Set up the object path
            var mgmtClass = new ManagementClass("Win32_Share");
            // The WMI query looks the share up by name only.
            var mgmtSearcher = new ManagementObjectSearcher(new SelectQuery("Win32_Share", "Name='PINsafeSP'"));
            var list = mgmtSearcher.Get();

            if (list.Count == 0)
            {
                ManagementBaseObject inParams = mgmtClass.GetMethodParameters("Create");
                inParams["Name"] = "PINsafeSP";
                inParams["Path"] = path;
                inParams["Type"] = 0;

                ManagementBaseObject returnVal = mgmtClass.InvokeMethod("Create", inParams, null);
                // Create reports through ReturnValue, and only 0 counts as success; a null result
                // is a failure too.
                if (returnVal == null || (uint)returnVal.Properties["ReturnValue"].Value != 0)
                {
                    MessageBox.Show(Resources.Share_Config_Failed, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(Resources.Share_Config_Succeeded, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                MessageBox.Show(Resources.Share_Config_Already, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Deletes every share named "PINsafeSP" found by WMI; with none, nothing happens and no
        /// message is shown.
        /// </summary>
        public static void RemoveShare()
        {
            var mgmtSearcher = new ManagementObjectSearcher(new SelectQuery("Win32_Share", "Name='PINsafeSP'"));
            var list = mgmtSearcher.Get();

            foreach (ManagementObject mgmtObject in list)
            {
                mgmtObject.Delete();
            }
        }

        /// <summary>
        /// Undoes CopyFiles: removes from location only those files whose relative paths also exist
        /// in the web source, so files that exist only in the site are kept.
        /// </summary>
        public static void RemoveFiles(string location)
        {
            RemoveAllFiles(GetWebSource(), location);
        }

        /// <summary>
        /// Deletes the three DLLs by fixed file names. File.Delete does not throw for a file that
        /// is already gone, but other delete errors are not caught here. Only a missing folder is
        /// logged and skipped.
        /// </summary>
        public static void RemoveBinFiles(string location)
        {
            Logger.ForceLog("start");
            if (!Directory.Exists(location))
            {
                Logger.ForceLog("Problem with bin file location "+location);
                return;
            }

            File.Delete(location + "\\AuthControlClient.dll");
            File.Delete(location + "\\AuthControlLogin.dll");
            File.Delete(location + "\\AuthControlSharePointFilter.dll");
            Logger.ForceLog("end");

        }

        /// <summary>
        /// Recursive counterpart of CopyAllFiles. It enters only the subfolders that exist in
        /// location, then deletes the matching files, then deletes location itself if it ends up
        /// empty. So an emptied site folder disappears along with emptied subfolders.
        /// </summary>
        private static void RemoveAllFiles(string source, string location)
        {
            Logger.ForceLog("start");
            if (!Directory.Exists(source))
            {
                Logger.ForceLog("Problem with source location: "+source);
                return;
            }

            if (!Directory.Exists(location))
            {
                Logger.ForceLog("Problem with web location: " + location);
                return;
            }

            foreach (string directory in Directory.GetDirectories(source))
            {
                int idx = directory.LastIndexOf(Path.DirectorySeparatorChar);
                string newLocation = location
                    + (idx < 0 ? "\\" + directory : directory.Substring(idx));
                if (Directory.Exists(newLocation))
                {
                    RemoveAllFiles(directory, newLocation);
                }
            }

            // Both queries are deferred, so File.Exists is evaluated for each target just before
            // that file is deleted inside the loop.
            var targetFiles = from file in Directory.GetFiles(source)
                     let idx = file.LastIndexOf(Path.DirectorySeparatorChar)
                     select location + (idx < 0 ? "\\" + file : file.Substring(idx));
            var existingFiles = from file in targetFiles
                     where File.Exists(file)
                     select file;
            foreach (string file in existingFiles)
            {
                try
                {
                    Logger.ForceLog("Removing file " + file);
                    File.Delete(file);
                }
                catch
                {
                    // A failed delete only warns, and the loop goes on with the next file.
                    MessageBox.Show(String.Format(Resources.Delete_Failed_Message, file), Resources.Delete_Failed_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }

            // Non-recursive delete, reached only when no files or folders remain; a file that
            // could not be deleted keeps its folder in place.
            if (!Directory.GetDirectories(location).Any() && !Directory.GetFiles(location).Any())
            {
                Directory.Delete(location);
            }
            Logger.ForceLog("end");
        }

        /// <summary>
        /// Full upgrade with IIS stopped. The finally block restarts IIS and resets the cursor even
        /// when a step throws, and the exception still reaches the caller. StopIIS is inside the
        /// try, so StartIIS runs even if stopping failed.
        /// </summary>
        public static void Upgrade(string location)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                StopIIS();
                // Stale version folders are deleted before InstallGac, and the current version's
                // folder is kept, so only the running version's assemblies remain afterwards.
                UninstallOldGac();
                InstallGac(location);
                var sharePointSettings = new SharePointSettings();
                var pinsafeSettings = SwivelSettings.SettingsFromStorage;
                // Every stored site gets the same settings objects; only RequiresSwivel varies per
                // site and is passed through to SaveSettings.
                var list = sharePointSettings.GetLocations();
                foreach (var site in list)
                {
                    UpdateLocation(site.Location, sharePointSettings, pinsafeSettings, site.RequiresSwivel);
                }
            }
            finally
            {
                StartIIS();
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
