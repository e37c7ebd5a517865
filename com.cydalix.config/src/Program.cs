/*
 * Entry point of the configuration tool, choosing between uninstall, first-run setup and the
 * normal settings window. Setup runs when the first argument asks for install or when the stored
 * Swivel settings are not yet marked initialized. Uninstall stops IIS, strips settings, filter and
 * files from every SharePoint location, removes the GAC assemblies and the share, then restarts
 * IIS. Otherwise the tool may run setup, then opens ConfigForm. Main returns 1 on completion and 0
 * on cancel or error.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;
using com.cydalix.client;
using Microsoft.Win32;
using com.cydalix.config.Properties;

namespace com.cydalix.config {
    static class Program {
        private const string DLL_PATH = @"web\bin";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args) {
            try {

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                bool first = false,
                    uninstall = false;
                // Only args[0] is read. Its first character, or its second when it starts with '-'
                // and has more, is lowercased, so "-I", "i" and "install" all mean install and
                // "-u" means uninstall. "/u" or a lone "-" select neither.
                if ((args != null) && (args.Length > 0) && args[0].Length > 0) {
                    char firstChar = args[0][0];
                    if (firstChar == '-' && args[0].Length > 1) {
                        firstChar = args[0][1];
                    }
                    firstChar = char.ToLower(firstChar);
                    first = (firstChar == 'i');
                    uninstall = (firstChar == 'u');
                }
                // is this the first time we've run (rather than being run as a result of the Install command?)
                if (!first && !SwivelSettings.SettingsFromStorage.Initialized) {
                    first = true;
                }
                // Example: an executable at C:\Tool\config.exe gives C:\Tool\web\bin; with no
                // backslash in the path the result is just web\bin.
                string dllPath = Application.ExecutablePath;
                int idx = dllPath.LastIndexOf('\\');
                dllPath = (idx < 0 ? "" : dllPath.Substring(0, idx + 1)) + DLL_PATH;

                if (uninstall) {
                    ConfigUtil.StopIIS();
                    // IIS is started again even when a step below throws.
                    try {
                        SharePointSettings spSettings = new SharePointSettings();
                        foreach (SharePointSettings.SharePointApplication location in spSettings.GetLocations())
                        {
                            string loc = location.Location;
                            string webConfig = loc + "\\web.config";
                            // Errors for a single location are swallowed so the remaining
                            // locations are still cleaned. Failures in the GAC and share removal
                            // below are not caught here and reach the outer handler after IIS
                            // restarts.
                            try {
                                SwivelSettings.RemoveSettings(webConfig);
                                ConfigUtil.UnregisterFilter(webConfig);
                                ConfigUtil.RemoveFiles(loc);
                            } catch { }
                        }
                        ConfigUtil.UninstallGac(dllPath);
                        ConfigUtil.RemoveShare();
                    }
                    finally {
                        ConfigUtil.StartIIS();
                    }
                }
                else {
                    // A PasswordSettings.xml next to the executable is moved into the common data
                    // folder, but only when the config store has none yet.
                    if (!SwivelSettings.ConfigFileExists("PasswordSettings.xml")) {
                        string fileName = Application.ExecutablePath;
                        idx = fileName.LastIndexOf('\\');
                        fileName = (idx < 0 ? "" : fileName.Substring(0, idx + 1)) + "PasswordSettings.xml";
                        if (System.IO.File.Exists(fileName)) {
                            System.IO.File.Move(fileName, SwivelSettings.CommonDataPath + "PasswordSettings.xml");
                        }
                    }
                    // Initialized is set only after this block, so cancelling the startup dialog
                    // returns 0 and the next launch is treated as a first run again.
                    if (first) {
                        ConfigUtil.InstallGac(dllPath);
                        Startup start = new Startup();
                        if (start.ShowDialog() == DialogResult.Cancel) {
                            return 0;
                        }
                        switch (start.InstallationType) {
                            case Startup.InstallType.New:
                                MessageBox.Show(Resources.Share_Config_Message, Resources.New_Installation, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                break;
                            case Startup.InstallType.Copy:
                                // The import dialog's result is not checked; the steps after the
                                // switch run whether the import completed or was cancelled.
                                ImportConfig import = new ImportConfig();
                                import.ShowDialog();
                                break;
                            case Startup.InstallType.UpgradeNew:
                                ConfigUtil.Upgrade(dllPath);
                                break;
                            case Startup.InstallType.UpgradeOld:
                                UpgradeSettings upgrade = new UpgradeSettings();
                                upgrade.ShowDialog();
                                break;
                        }
                        SwivelSettings settings = SwivelSettings.SettingsFromStorage;
                        settings.Initialized = true;
                        settings.WriteSettingsToStorage();
                        // A fresh SharePointSettings is read from storage here, so it reflects
                        // whatever the chosen setup path wrote.
                        SharePointSettings spSettings = new SharePointSettings();
                        foreach (SharePointSettings.SharePointApplication location in spSettings.GetLocations())
                        {
                            ConfigUtil.UpdateLocation(location.Location, spSettings, settings, location.RequiresSwivel);
                        }
                    }
                    Application.Run(new ConfigForm());
                }
                return 1;
            }
            catch (Exception e) {
                // Any exception, including one from the dialogs or uninstall steps, is shown with
                // its stack trace and becomes exit code 0.
                MessageBox.Show(string.Format(Resources.Display_Error, e.Message, e.StackTrace), Resources.Filter_Config_Failed, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }
        }
    }
}
