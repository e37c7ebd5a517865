/*
 * Xunit tests that drive the configuration tool's forms and utilities end to end against real
 * files. They use the stored data files, throwaway SharePoint site folders with their web.config,
 * the share folder, and a site host whose pid file changes when IIS is restarted. Each test clears
 * storage, makes its sites, then runs a form or the tool's entry point and lists in order the
 * forms and message-box answers the run is expected to meet. It then reloads the files through the
 * client classes to check what was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using com.cydalix.client;
using com.cydalix.config;
using Xunit;
using static com.cydalix.tests.Ui;

namespace com.cydalix.tests
{
    public class ConfigToolTests
    {
        /// <summary>
        /// The tool is started from its output folder, where it finds the web files.
        /// </summary>
        public ConfigToolTests()
        {
            // Xunit builds the class anew for each test, so every test starts from the output
            // folder whatever an earlier one did.
            Directory.SetCurrentDirectory(OutFolder);
        }

        private static int RunTool(params string[] args)
        {
            // Calls the tool assembly's entry point through reflection and returns its int result,
            // so switches such as -i and -u run in this process.
            return (int)typeof(ConfigForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        /// <summary>
        /// The process id of the site host that iisreset restarts.
        /// </summary>
        private static readonly string SiteHostPid = Path.Combine(OutFolder, "run", "fastcgi.pid");

        /// <summary>
        /// Reads a site's web.config as XML for the XPath and tag-count checks.
        /// </summary>
        private static XmlDocument Load(string site)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(site, "web.config"));
            return doc;
        }

        [Fact]
        public void FirstRunNewInstallationMarksTheSettingsInitialized()
        {
            ClearStorage();

            // With empty storage the startup form appears; cancel brings a message and returns to
            // it, Next brings another message, then the main form opens and is closed.
            Drive(() => RunTool(),
                On("Startup", form => form.Press("btnCancel")),
                Answer("OK"),
                On("Startup", form => form.Press("btnNext")),
                Answer("OK"),
                On("ConfigForm", form => form.Close()));

            Assert.True(SwivelSettings.SettingsFromStorage.Initialized);
        }
    
        [Fact]
        public void FirstRunUpgradeFromVersion12UpdatesEveryApplication()
        {
            ClearStorage();
            // The -i switch shows the startup form, where the version 1.2 upgrade choice must put
            // the client library into the stored site's bin folder and keep it one-factor.
            var site = NewStoredSite(false);

            Drive(() => RunTool("-i"),
                On("Startup", form => { form.Find<RadioButton>("rbUpgrade1").Checked = true; form.Press("btnNext"); }),
                On("ConfigForm", form => form.Close()));

            Assert.True(File.Exists(Path.Combine(site, "bin", "AuthControlClient.dll")));
            Assert.False(SwivelSettings.SettingsFromLocation(Path.Combine(site, "web.config")).RequiresSwivel);
        }

        [Fact]
        public void SaveWritesStorageAndEveryApplicationsWebConfigThenRestartsIis()
        {
            ClearStorage();
            var site = NewStoredSite(false);
            // Kept so the test can see the site host restart: the pid file must change.
            var siteHost = File.ReadAllText(SiteHostPid);

            // Saving is followed by three message boxes, the second answered Yes. Afterward both
            // storage and every registered application's web.config carry the new server.
            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form => { form.Type("txtServer", "auth.example"); form.Press("btnSave"); }),
                Answer("OK"),
                Answer("Yes"),
                Answer("OK"));

            Assert.NotEqual(siteHost, File.ReadAllText(SiteHostPid));
            Assert.Equal("auth.example", SwivelSettings.SettingsFromStorage.Server);
            var application = SwivelSettings.SettingsFromLocation(Path.Combine(site, "web.config"));
            Assert.Equal("auth.example", application.Server);
            Assert.False(application.RequiresSwivel);
        }

        [Fact]
        public void AddedApplicationIsRegisteredOnceEditedAndRemovedWithSelectAll()
        {
            ClearStorage();
            var site = NewSite();

            // Adds the new site through the application dialog, then edits the first list entry to
            // clear two-factor.
            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form => form.Press("btnAdd")),
                On("ApplicationForm", form => { form.Type("txtLocation", site); form.Press("btnOK"); }),
                On("ConfigForm", form => { form.Find<CheckedListBox>("lstApps").SelectedIndex = 0; form.Press("btnUpdate"); }),
                On("ApplicationForm", form => { form.Find<CheckBox>("chkRequiresSwivel").Checked = false; form.Press("btnOK"); }),
                On("ConfigForm", form => form.Close()));
            // Registering the same site again must not duplicate anything: web.config keeps two
            // SafeControl entries and one filter module.
            ConfigUtil.UpdateLocation(site, new SharePointSettings(), SwivelSettings.SettingsFromStorage, false);

            var doc = Load(site);
            Assert.Equal(2, doc.GetElementsByTagName("SafeControl").Count);
            Assert.Equal(1, doc.SelectNodes("/configuration/system.webServer/modules/add[@type='com.cydalix.sharepoint.SharepointFilter']").Count);
            Assert.True(File.Exists(Path.Combine(site, "bin", "AuthControlClient.dll")));
            Assert.True(File.Exists(Path.Combine(site, "pinsafe", "Login.aspx")));
            Assert.False(SwivelSettings.SettingsFromLocation(Path.Combine(site, "web.config")).RequiresSwivel);
            Assert.Equal(new[] { site + " (One Factor)" }, new SharePointSettings().GetLocations().Select(app => app.Display));

            // Select All plus Remove, confirmed with Yes, must undo everything: no SafeControl, no
            // module, no PINsafe. keys, no bin folder, and an empty stored list.
            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form => { form.Find<CheckBox>("chkAll").Checked = true; form.Press("btnRemove"); }),
                Answer("Yes"),
                On("ConfigForm", form => form.Close()));

            doc = Load(site);
            Assert.Equal(0, doc.GetElementsByTagName("SafeControl").Count);
            Assert.Equal(0, doc.SelectNodes("//modules/add").Count);
            Assert.DoesNotContain("PINsafe.", doc.OuterXml);
            Assert.False(Directory.Exists(Path.Combine(site, "bin")));
            Assert.Empty(new SharePointSettings().GetLocations());
        }

        [Fact]
        public void CentralAdminRegistrationReplacesTheOldProviderAndConnectionString()
        {
            ClearStorage();
            var central = NewSite();
            // The central admin site starts with an older provider and connection string under
            // other names, which saving must replace.
            File.WriteAllText(Path.Combine(central, "web.config"),
                "<configuration><connectionStrings><add name=\"ADConnection\" connectionString=\"LDAP://old/\" /></connectionStrings>"
                + "<system.web><membership><providers><add name=\"ADMembership\" type=\"old\" /></providers></membership></system.web></configuration>");

            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form =>
                {
                    form.Type("txtProviderName", "LdapMembership");
                    form.Type("txtConnectionStringName", "LdapConnection");
                    form.Type("txtConnectionString", "LDAP://127.0.0.1:3890/dc=example,dc=com");
                    form.Find<CheckBox>("chkCentral").Checked = true;
                    form.Type("lblCentralPath", central);
                    form.Press("btnSave");
                }),
                Answer("OK"),
                Answer("No"));

            var doc = Load(central);
            // Only the new provider and connection string remain, and storage records central
            // admin and the provider name.
            Assert.Equal(new[] { "LdapMembership" }, doc.SelectNodes("//membership/providers/add/@name").Cast<XmlNode>().Select(n => n.Value));
            Assert.Equal(new[] { "LDAP://127.0.0.1:3890/dc=example,dc=com" }, doc.SelectNodes("//connectionStrings/add[@name='LdapConnection']/@connectionString").Cast<XmlNode>().Select(n => n.Value));
            Assert.Equal(0, doc.SelectNodes("//connectionStrings/add[@name='ADConnection']").Count);
            Assert.True(new SharePointSettings().CentralAdminExists);
            Assert.Equal("LdapMembership", SwivelSettings.SettingsFromStorage.MembershipProvider);

            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form =>
                {
                    // This name differs only in case from the stored one, yet the file must end
                    // with a single connection string holding the new value, so names are matched
                    // without regard to case.
                    form.Type("txtConnectionStringName", "ldapconnection");
                    form.Type("txtConnectionString", "LDAP://127.0.0.1:3890/ou=people,dc=example,dc=com");
                    form.Press("btnSave");
                }),
                Answer("OK"),
                Answer("No"));
            Assert.Equal(new[] { "LDAP://127.0.0.1:3890/ou=people,dc=example,dc=com" }, Load(central).SelectNodes("//connectionStrings/add/@connectionString").Cast<XmlNode>().Select(n => n.Value));
        }

        [Fact]
        public void CustomErrorStringsAddedEditedAndDeletedReachTheTextFile()
        {
            ClearStorage();
            var seeded = new TextSettings();
            seeded.CustomStrings = seeded.CustomStrings.Concat(new[] { new System.Collections.Generic.KeyValuePair<string, string>("OLD_CODE", "Old") }).ToDictionary(s => s.Key, s => s.Value);
            seeded.SaveToStorage();
            // Selects only the row whose text equals the code and clears every other selection
            // before a button acts on it.
            Action<Form, string> select = (form, code) =>
            {
                foreach (ListViewItem item in form.Find<ListView>("lstErrors").Items)
                {
                    item.Selected = item.Text == code;
                }
            };

            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form => form.Press("btnAddString")),
                On("CustomStringForm", form => { form.Type("txtErrorCode", "MY_ERROR"); form.Type("txtMessage", "Mine"); form.Press("btnOK"); }),
                On("ConfigForm", form => { select(form, "AGENT_ERROR_PIN_SIZE"); form.Press("btnEditString"); }),
                On("CustomStringForm", form => { form.Type("txtMessage", "Too short"); form.Press("btnOK"); }),
                On("ConfigForm", form => { select(form, "OLD_CODE"); form.Press("btnDeleteString"); form.Press("btnSave"); }),
                Answer("OK"),
                Answer("No"));

            var text = new TextSettings();
            Assert.Equal("Mine", text.GetText("MY_ERROR"));
            Assert.Equal("Too short", text.GetText("AGENT_ERROR_PIN_SIZE"));
            // A deleted code is gone from the file, so GetText gives back the code itself.
            Assert.Equal("OLD_CODE", text.GetText("OLD_CODE"));
        }

        [Fact]
        public void SharedConfigurationIsFoundOnThisMachineUntilUninstallRemovesTheShare()
        {
            ConfigUtil.RemoveShare();

            Drive(() => ConfigUtil.CreateShare(), Answer("OK"));
            // After CreateShare this machine has a shared configuration, and after RemoveShare it
            // no longer does.
            Assert.True(SwivelSettings.SharedConfigFileExists(Environment.MachineName, ""));

            ConfigUtil.RemoveShare();
            Assert.False(SwivelSettings.SharedConfigFileExists(Environment.MachineName, ""));
        }

        [Fact]
        public void LoadConfigurationBringsTheMastersSettingsTextsAndApplications()
        {
            // Builds a master configuration in storage and copies every .data file into
            // /master/PINsafeSP/ for the import from the server named master. It then clears
            // storage, so the import must bring all of it back.
            ClearStorage();
            var site = NewSite();
            var master = SwivelSettings.SettingsFromStorage;
            master.Server = "master-auth";
            master.WriteSettingsToStorage();
            var sharePoint = new SharePointSettings();
            sharePoint.ProviderName = "MasterProvider";
            sharePoint.AddLocation(site, true);
            sharePoint.WriteToStorage();
            var text = new TextSettings();
            text.PageTitle = "Master title";
            text.SaveToStorage();
            var share = "/master/PINsafeSP/";
            Directory.CreateDirectory(share);
            foreach (var file in Directory.GetFiles(SwivelSettings.CommonDataPath, "*.data"))
            {
                File.Copy(file, share + Path.GetFileName(file), true);
            }
            ClearStorage();

            // The first import runs while the settings file is locked against all access; it must
            // raise one message, not throw, and leave the form open.
            using (new FileStream(SwivelSettings.CommonDataPath + "SwivelSettings.data", FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Drive(() => new ImportConfig().ShowDialog(),
                    On("ImportConfig", form => { form.Type("txtServer", "master"); form.Press("btnImport"); }),
                    Answer("OK"),
                    On("ImportConfig", form => form.Close()));
            }
            Assert.True(File.Exists(SiteHostPid));

            // Unlocked, the import must bring the master's server, provider, page title and
            // application, including its web.config, and record master as ConfigServer.
            Drive(() => new ImportConfig().ShowDialog(),
                On("ImportConfig", form => { form.Type("txtServer", "master"); form.Press("btnImport"); }),
                Answer("OK"));

            Assert.Equal("master-auth", SwivelSettings.SettingsFromStorage.Server);
            Assert.Equal("MasterProvider", new SharePointSettings().ProviderName);
            Assert.Equal("master", new SharePointSettings().ConfigServer);
            Assert.Equal("Master title", new TextSettings().PageTitle);
            Assert.Equal("master-auth", SwivelSettings.SettingsFromLocation(Path.Combine(site, "web.config")).Server);
        }

        [Fact]
        public void UpgradeFromVersion11ImportsTheOldSettingsAndRenamesTheForms()
        {
            ClearStorage();
            var site = NewSite();
            // A version 1.1 site has its forms under /_forms/, with an old user.config under local
            // application data holding the provider name.
            File.WriteAllText(Path.Combine(site, "web.config"), "<configuration><appSettings>"
                + "<add key=\"PINsafe.LogonUrl\" value=\"/_forms/Login.aspx\" />"
                + "<add key=\"PINsafe.ExcludedPaths\" value=\"/_forms/;/_layouts/images/\" /></appSettings></configuration>");
            Directory.CreateDirectory(Path.Combine(site, "_forms"));
            var oldConfig = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Swivel_Secure_Ltd", "RegisterFilter.exe_1", "1.0.0.0");
            Directory.CreateDirectory(oldConfig);
            File.WriteAllText(Path.Combine(oldConfig, "user.config"), "<configuration><userSettings><RegisterFilter.Properties.Settings>"
                + "<setting name=\"ProviderName\"><value>OldProvider</value></setting></RegisterFilter.Properties.Settings></userSettings></configuration>");
            try
            {
                Drive(() => new UpgradeSettings().ShowDialog(),
                    On("UpgradeSettings", form => form.Press("btnCancel")),
                    Answer("No"),
                    On("UpgradeSettings", form => { form.Type("lblImportFolder", site); form.Press("btnImport"); }),
                    Answer("OK"));
            }
            finally
            {
                // The old user.config lives in the real local application data folder, so its top
                // folder is deleted even if the drive fails.
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(oldConfig)), true);
            }

            var settings = SwivelSettings.SettingsFromStorage;
            // The import must rewrite /_forms/ to /pinsafe/ in LogonUrl and the excluded paths,
            // rename the folder on disk, and add the filter module once.
            Assert.Equal("/pinsafe/Login.aspx", settings.LogonUrl);
            Assert.Equal(new[] { "/pinsafe/", "/_layouts/images/" }, settings.ExcludedPaths);
            Assert.False(Directory.Exists(Path.Combine(site, "_forms")));
            Assert.True(Directory.Exists(Path.Combine(site, "pinsafe")));
            Assert.Equal("OldProvider", new SharePointSettings().ProviderName);
            Assert.Equal(1, Load(site).SelectNodes("//modules/add").Count);

            // A second import over a recreated _forms folder must still finish with the site
            // host's pid file present.
            Directory.CreateDirectory(Path.Combine(site, "_forms"));
            Drive(() => new UpgradeSettings().ShowDialog(),
                On("UpgradeSettings", form => { form.Type("lblImportFolder", site); form.Press("btnImport"); }),
                Answer("OK"),
                On("UpgradeSettings", form => form.Close()));
            Assert.True(File.Exists(SiteHostPid));
        }

        [Fact]
        public void UninstallLeavesEachApplicationWithoutFilterAndSettings()
        {
            ClearStorage();
            var site = NewStoredSite(true);
            // Writes the filter and settings into web.config first, so uninstall has something to
            // remove.
            ConfigUtil.UpdateLocation(site, new SharePointSettings(), SwivelSettings.SettingsFromStorage, true);
            var result = 0;

            // -u runs with no form to answer; it must return 1 and strip the module, SafeControl
            // entries and PINsafe. keys.
            Drive(() => result = RunTool("-u"));

            Assert.Equal(1, result);
            var doc = Load(site);
            Assert.Equal(0, doc.SelectNodes("//modules/add").Count);
            Assert.Equal(0, doc.GetElementsByTagName("SafeControl").Count);
            Assert.DoesNotContain("PINsafe.", doc.OuterXml);
        }

        [Fact]
        public void SharePointSettingsReadBackWhatWasWritten()
        {
            ClearStorage();
            var written = new SharePointSettings();
            written.ConnectionString = "LDAP://127.0.0.1:3890/dc=example,dc=com";
            // Only central admin is marked present, so SecurityTokenExists must read back false.
            written.CentralAdminPath = "/central";
            written.CentralAdminExists = true;
            written.AddLocation("/one", false);
            written.AddLocation("/two", true);
            Assert.True(written.WriteToStorage());

            var read = new SharePointSettings();

            Assert.Equal(written.ConnectionString, read.ConnectionString);
            Assert.Equal("/central", read.CentralAdminPath);
            Assert.True(read.CentralAdminExists);
            Assert.False(read.SecurityTokenExists);
            // Locations come back in the order added, each shown as its folder plus its factor in
            // brackets.
            Assert.Equal(new[] { "/one (One Factor)", "/two (Two Factor)" }, read.GetLocations().Select(app => app.Display));
        }
    
        [Fact]
        public void AboutShowsTheVersion()
        {
            ClearStorage();
            var version = "";

            // Finds the About item by name among every top menu's drop-down items and clicks it.
            Drive(() => new ConfigForm().ShowDialog(),
                On("ConfigForm", form => form.Find<MenuStrip>("mnuMain").Items.Cast<ToolStripMenuItem>()
                    .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(item => item.Name == "aboutToolStripMenuItem").PerformClick()),
                On("AboutDialog", form => { version = form.Find<Label>("lblVersion").Text; form.Press("btnOK"); }),
                On("ConfigForm", form => form.Close()));

            // The label must equal the tool assembly's version with the Version prefix.
            Assert.Equal("Version " + typeof(ConfigForm).Assembly.GetName().Version, version);
        }
    }
}
