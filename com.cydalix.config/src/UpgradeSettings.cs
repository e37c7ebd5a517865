using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using com.cydalix.client;
using com.cydalix.config.Properties;

namespace com.cydalix.config
{
    public class UpgradeSettings : Form
    {
        /// <summary>
        /// Path suffixes here begin with a backslash and are joined by plain string concatenation,
        /// so any base folder they are added to must not end in one.
        /// </summary>
        private const string CONFIG_FILE = @"\web.config";
        private const string SWIVEL_APP_FOLDER = @"\Swivel_Secure_Ltd";
        private const string USER_CONFIG_FILE = @"\1.0.0.0\user.config";
        private const string OLD_FORMS_LOC = "_forms";
        private const string NEW_FORMS_LOC = "pinsafe";
        /// <summary>
        /// The URL forms keep both slashes so Replace only changes a whole path segment:
        /// "/_forms/login.aspx" becomes "/pinsafe/login.aspx", while "/my_forms/x" has no
        /// "/_forms/" in it and is left as it is.
        /// </summary>
        private const string OLD_FORMS_URL = "/_forms/";
        private const string NEW_FORMS_URL = "/pinsafe/";
        private const string BIN_FOLDER = @"\bin\";
        private const string START_MENU_NAME = "\\Swivel Filter for Sharepoint 2010\\";
        private const string COMMON_START_MENU_NAME = "\\Programs\\Swivel Filter for Sharepoint 2010\\";
        /// <summary>
        /// Folder id passed to SHGetSpecialFolderPath in RemoveOldFiles for the All Users start
        /// menu; the per-user start menu comes from Environment.SpecialFolder.StartMenu instead.
        /// </summary>
        private const int CSIDL_COMMON_STARTMENU = 22;

        /// <summary>
        /// RemoveOldFiles deletes these names from the bin folder, and looks for the OLD_SHORTCUTS
        /// names in both the per-user and the All Users start menu folders.
        /// </summary>
        private static readonly string[] OLD_FILE_NAMES = { "ConfigApp.exe", "RegisterFilter.exe", "RegisterFilter.exe.config", "Swivel.ico" };
        private static readonly string[] OLD_SHORTCUTS = { "Register Filter.lnk", "Unregister Filter.lnk" };

        #region Constructor

        public UpgradeSettings()
        {
            // Must run first, since it creates btnCancel and gives it the Cancel result that the
            // next line clears.
            InitializeComponent();
            // Cancel (or Escape) closes the form only once the handler has asked; the preset
            // result, which CancelButton also gives, would close it before that.
            btnCancel.DialogResult = DialogResult.None;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only a Yes answer sets Cancel and closes the form; No returns with the form still open
        /// and nothing changed.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(Resources.Cancel_Import_Message, Resources.Cancel_Import_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result.Equals(DialogResult.No)) return;

            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The browser starts at the folder now shown in lblImportFolder, so the designer default
        /// or an earlier pick is preselected; cancelling the browser keeps the old text.
        /// </summary>
        private void BtnSelectClick(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog
            {
                Description = Resources.Select_Application_Folder,
                SelectedPath = lblImportFolder.Text,
                ShowNewFolderButton = false
            };

            if (fbd.ShowDialog() == DialogResult.Cancel) return;
            lblImportFolder.Text = fbd.SelectedPath;
        }

        /// <summary>
        /// The folder, the config file and the readability of its settings are all checked before
        /// anything on the server is stopped or changed; each failed check shows its own message
        /// and returns with the form still open.
        /// </summary>
        private void BtnImportClick(object sender, EventArgs e)
        {
            string folder = lblImportFolder.Text;
            if (string.IsNullOrEmpty(folder))
            {
                MessageBox.Show(string.Format(Resources.No_Folder_Message, folder), Resources.No_Folder_Title,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!Directory.Exists(folder))
            {
                MessageBox.Show(string.Format(Resources.No_Such_Folder_Message, folder), Resources.No_Such_Folder_Title,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Remove trailing \ if it is there
            folder = folder.EndsWith("\\") ? folder.Substring(0, folder.Length - 1) : folder;

            // With the trailing backslash removed, a pick of "C:\site\" becomes "C:\site" and this
            // gives "C:\site\web.config" rather than a doubled separator.
            string configFilePath = folder + CONFIG_FILE;
            if (!File.Exists(configFilePath))
            {
                MessageBox.Show(string.Format(Resources.Conf_File_Not_Found_Message, folder), Resources.Conf_File_Not_Found_Title,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Read in the old settings
            SwivelSettings settings = SwivelSettings.SettingsFromLocation(configFilePath);
            // A null result means the old config could not be read; returning here, before
            // StopIIS, leaves the running setup untouched.
            if (settings == null)
            {
                MessageBox.Show(string.Format(Resources.Conf_File_Error_Message, folder), Resources.Conf_File_Error_Title,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Stop IIS, uninstall from the GAC and unregister the filter
            ConfigUtil.StopIIS();
            // Declared outside the try so it can be read after the finally block; the catch
            // returns, so any code past the try only runs once it has been assigned.
            bool updateSettings;
            try
            {
                string binLocation = folder + BIN_FOLDER;
                // Order matters: the old assembly is uninstalled and the filter unregistered
                // before RemoveSettings clears the old entries, and the mapped settings are
                // written only after that.
                ConfigUtil.UninstallGac(binLocation);
                ConfigUtil.UnregisterFilter(configFilePath);
            
                // Remove the old settings and write out the new ones 
                SwivelSettings.RemoveSettings(configFilePath);

                // Replace _forms folder with pinsafe
                settings.LogonUrl = settings.LogonUrl.Replace(OLD_FORMS_URL, NEW_FORMS_URL);
                settings.LogoffUrl = settings.LogoffUrl.Replace(OLD_FORMS_URL, NEW_FORMS_URL);
                // The excluded paths are mapped into a new array that is then assigned back, so
                // the property setter receives the changed list; an empty array simply yields an
                // empty one.
                string [] oldPaths = settings.ExcludedPaths;
                string [] newPaths = new string[oldPaths.Length];
                for (int i = 0; i < oldPaths.Length; i++)
                {
                    newPaths[i] = oldPaths[i].Replace(OLD_FORMS_URL, NEW_FORMS_URL);
                }
                settings.ExcludedPaths = newPaths;

                // Write settings to storage
                settings.WriteSettingsToStorage();

                // Rename _forms folder to pinsafe
                if (Directory.Exists(folder + "\\" + OLD_FORMS_LOC))
                {
                    // Directory.Move throws when the target folder already exists; that lands in
                    // the catch below after the new settings have already been written, and the
                    // finally block still restarts the server.
                    Directory.Move(folder + "\\" + OLD_FORMS_LOC, folder + "\\" + NEW_FORMS_LOC);
                }

                // Import the old SharePoint settings
                updateSettings = CheckOldSettings(folder);
                // A false result means no readable old user.config was found, so removing old
                // files, copying DLLs and registering the filter are all skipped and the
                // partial-upgrade warning is shown later instead.
                if (updateSettings)
                {
                    // Remove old files and shortcuts
                    RemoveOldFiles(binLocation);

                    // Copy the new DLLs and register the filter
                    ConfigUtil.CopyFiles(folder);
                    // Passes a new SharePointSettings object, not the one built in
                    // CheckOldSettings, which only handed its values on through WriteToStorage.
                    ConfigUtil.RegisterFilter(configFilePath, new SharePointSettings(), settings, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above shows its message and returns without setting
                // DialogResult, so the form stays open for another try while the finally block
                // still runs.
                MessageBox.Show(ex.Message, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // Start IIS, whether or not the steps above finished
                ConfigUtil.StartIIS();
            }
            // Only reached when every step in the try block finished without an exception.
            if (updateSettings)
            {
                // Inform all done
                MessageBox.Show(Resources.Settings_Upgraded_Message, Resources.Settings_Upgraded_Title,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Inform partially done
                MessageBox.Show(Resources.Settings_Partially_Upgraded_Message, Resources.Settings_Partially_Upgraded_Title,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Close this form
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// location is the bin folder with its trailing backslash, as built from folder +
        /// BIN_FOLDER; File.Delete does not throw for a file that is not there, so program files
        /// are deleted without an existence check.
        /// </summary>
        private static void RemoveOldFiles(string location)
        {
            // Remove old program files
            foreach (string fileName in OLD_FILE_NAMES)
            {
                File.Delete(location + fileName);
            }

            // Remove shortcut icons for both the user and the all users start menu
            string startMenuLoc = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            // The per-user folder is tested before START_MENU_NAME is appended, so startMenuLoc
            // only changes when that folder exists.
            if (Directory.Exists(startMenuLoc + START_MENU_NAME))
            {
                startMenuLoc += START_MENU_NAME;
                foreach (string shortCut in OLD_SHORTCUTS)
                {
                    string scLoc = startMenuLoc + shortCut;
                    if (File.Exists(scLoc))
                    {
                        File.Delete(scLoc);
                    }
                }
            }

            // Get location of All Users start menu
            StringBuilder sb = new StringBuilder(260);
            // A 260-character buffer is the maximum path length this API fills; on a false return
            // the All Users menu is skipped, but the per-user shortcuts have already been handled,
            // and passing false for fCreate means no folder is created.
            if (!SHGetSpecialFolderPath(IntPtr.Zero, sb, CSIDL_COMMON_STARTMENU, false)) return;

            // Concatenating the StringBuilder uses its ToString, which is the path the API wrote.
            if (Directory.Exists(sb + COMMON_START_MENU_NAME))
            {
                startMenuLoc = sb + COMMON_START_MENU_NAME;
                foreach (string shortCut in OLD_SHORTCUTS)
                {
                    string scLoc = startMenuLoc + shortCut;
                    if (File.Exists(scLoc))
                    {
                        File.Delete(scLoc);
                    }
                }
            }
        }

        /// <summary>
        /// The callee writes the folder path into the caller's buffer, which is why it is a
        /// StringBuilder marked [Out] rather than a string.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);        

        #endregion

        /// <summary>
        /// Reads the old user.config under local application data and stores its values, returning
        /// true only when exactly one RegisterFilter.exe_* folder exists, its file parses and holds
        /// the userSettings/RegisterFilter.Properties.Settings section, and WriteToStorage
        /// completes.
        /// </summary>
        private static bool CheckOldSettings(string appPath)
        {
            bool result = false;
            // Get path to the old RegisterFilter user config file
            string localApp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string localSwivelApp = localApp + SWIVEL_APP_FOLDER;
            if (Directory.Exists(localSwivelApp))
            {
                string[] appConfigFolders = Directory.GetDirectories(localSwivelApp, @"RegisterFilter.exe_*");
                // Zero or several matching folders both give false, since no single config file
                // can be chosen.
                if (appConfigFolders.Length == 1)
                {
                    string userConfigFullPath = appConfigFolders[0] + USER_CONFIG_FILE;
                    if (File.Exists(userConfigFullPath))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            // With no resolver, loading does not fetch external resources that the
                            // file refers to.
                            doc.XmlResolver = null;
                            // FileMode.Open needs an existing file, which the File.Exists check
                            // just above ensures.
                            using (Stream stream = new FileStream(userConfigFullPath, FileMode.Open))
                            {
                                doc.Load(stream);
                            }
                            if (doc.DocumentElement != null)
                            {
                                XmlElement userSettings = doc.DocumentElement["userSettings"];
                                if (userSettings != null)
                                {
                                    userSettings = userSettings["RegisterFilter.Properties.Settings"];
                                    if (userSettings != null)
                                    {
                                        // GetElementsByTagName matches "setting" elements at any
                                        // depth below the section, not only its direct children.
                                        XmlNodeList settings = userSettings.GetElementsByTagName("setting");
                                        SharePointSettings sharePointSettings = new SharePointSettings();
                                        // The application folder is added as a location before any
                                        // setting is read, so it is stored even when no setting
                                        // matches.
                                        sharePointSettings.AddLocation(appPath, true);
                                        // Names are matched case-sensitively with Equals; unknown
                                        // names are ignored, and a setting with no value element
                                        // is skipped entirely.
                                        foreach (XmlElement setting in settings)
                                        {
                                            string name = setting.GetAttribute("name");
                                            XmlElement valueElem = setting["value"];
                                            if (valueElem != null)
                                            {
                                                string value = valueElem.InnerText;
                                                if (name.Equals("ProviderName"))
                                                {
                                                    sharePointSettings.ProviderName = value;
                                                }
                                                else if (name.Equals("ConnectionStringName"))
                                                {
                                                    sharePointSettings.ConnectionStringName = value;
                                                }
                                                else if (name.Equals("ConnectionString"))
                                                {
                                                    sharePointSettings.ConnectionString = value;
                                                    
                                                }
                                                else if (name.Equals("CentralAdminPath"))
                                                {
                                                    // Finding the entry also sets CentralAdminExists, so
                                                    // it counts as present even when its value is empty;
                                                    // SecurityTokenPath below works the same way.
                                                    sharePointSettings.CentralAdminPath = value;
                                                    sharePointSettings.CentralAdminExists = true;
                                                }
                                                else if (name.Equals("SecurityTokenPath"))
                                                {
                                                    sharePointSettings.SecurityTokenPath = value;
                                                    sharePointSettings.SecurityTokenExists = true;
                                                }
                                                else if (name.Equals("UsernameAttr"))
                                                {
                                                    sharePointSettings.UsernameAttr = value;
                                                }
                                            }
                                        }
                                        // Runs once the section is found, even if it held no
                                        // recognised settings.
                                        sharePointSettings.WriteToStorage();
                                        result = true;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Any exception from loading, parsing or WriteToStorage is caught by the empty catch
            // and ends in false, because result is set only after WriteToStorage returns.
            return result;
        }

        #region Dispose

        /// <summary>
        /// Designer-created components are disposed only on an explicit Dispose, not during
        /// finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        private Label label1;
        private Button btnSelect;
        private Label lblImportFolder;
        private Button btnImport;
        private Button btnCancel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UpgradeSettings));
            label1 = new Label();
            btnSelect = new Button();
            lblImportFolder = new Label();
            btnImport = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(25, 13);
            label1.Name = "label1";
            label1.Size = new Size(128, 13);
            label1.TabIndex = 0;
            label1.Text = "Location of previous filter:";
            // 
            // btnSelect
            // 
            btnSelect.Location = new Point(28, 41);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new Size(75, 23);
            btnSelect.TabIndex = 1;
            btnSelect.Text = "Select...";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += new EventHandler(BtnSelectClick);
            // 
            // lblImportFolder
            // 
            lblImportFolder.AutoSize = true;
            lblImportFolder.Location = new Point(118, 46);
            lblImportFolder.Name = "lblImportFolder";
            lblImportFolder.Size = new Size(211, 13);
            lblImportFolder.TabIndex = 2;
            lblImportFolder.Text = @"C:\inetpub\wwwroot\wss\VirtualDirectories";
            // 
            // btnImport
            // 
            btnImport.Location = new Point(68, 87);
            btnImport.Name = "btnImport";
            btnImport.Size = new Size(75, 23);
            btnImport.TabIndex = 3;
            btnImport.Text = "Import";
            btnImport.UseVisualStyleBackColor = true;
            btnImport.Click += new EventHandler(BtnImportClick);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(189, 86);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(BtnCancelClick);
            // 
            // UpgradeSettings
            // 
            AcceptButton = btnImport;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(470, 131);
            ControlBox = false;
            Controls.Add(btnCancel);
            Controls.Add(btnImport);
            Controls.Add(lblImportFolder);
            Controls.Add(btnSelect);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "UpgradeSettings";
            Text = @"Import settings from Old Swivel SharePoint Filter";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
