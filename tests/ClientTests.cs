/*
 * Xunit tests for the client library's text settings, cookies, stored and web.config settings, and
 * logger, all run against real files under SwivelSettings.CommonDataPath. These tests write and
 * delete fixed files there, so parallel runs are turned off for the assembly. Most tests write
 * through one instance and read back through a new one.
 */
using System;
using System.IO;
using System.Linq;
using com.cydalix.client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.cydalix.tests
{
    public class TextSettingsTests : IDisposable
    {
        /// <summary>
        /// Dispose deletes this file after every test, so each test starts without it unless it
        /// writes one itself.
        /// </summary>
        private static readonly string StorageFile = SwivelSettings.CommonDataPath + "logintext.data";

        public TextSettingsTests()
        {
            Directory.CreateDirectory(SwivelSettings.CommonDataPath);
        }

        public void Dispose()
        {
            File.Delete(StorageFile);
        }

        [Fact]
        public void LoadFillsDefaultsKeepsCustomStringsAndSaveRoundTrips()
        {
            // Seeds username and one custom entry whose name begins with two underscores; the
            // asserts show the prefix is dropped, so GetText finds it as MY_CODE.
            File.WriteAllText(StorageFile, "<text-entries><text name=\"username\">Who</text><text name=\"__MY_CODE\">My text</text></text-entries>");

            var text = new TextSettings();

            Assert.False(text.LoadFailed);
            Assert.Equal("Who", text.Username);
            // An entry missing from the file falls back to its default, and a built-in code gives
            // its built-in text. An unknown code gives itself back, and null gives an empty
            // string.
            Assert.Equal("Password", text.Password);
            Assert.Equal("My text", text.GetText("MY_CODE"));
            Assert.Equal("The Old OTC was incorrect", text.GetText("CHANGE_PIN_PIN_ERROR"));
            Assert.Equal("NOT_A_CODE", text.GetText("NOT_A_CODE"));
            Assert.Equal("", text.GetText(null));

            text.Otc = "Code";
            // Dropping the custom entry before saving removes it from the file, so after reload
            // GetText returns the bare code, while the changed Otc and the loaded Username
            // persist.
            text.CustomStrings = text.CustomStrings.Where(s => s.Key != "MY_CODE").ToDictionary(s => s.Key, s => s.Value);
            Assert.True(text.SaveToStorage());

            var reloaded = new TextSettings();
            Assert.Equal("Code", reloaded.Otc);
            Assert.Equal("Who", reloaded.Username);
            Assert.Equal("MY_CODE", reloaded.GetText("MY_CODE"));
        }

        [Fact]
        public void MissingFileIsWrittenWithDefaultsAndBadFileIsKept()
        {
            // With no file the load counts as failed, defaults are used, and a file holding them
            // is written.
            File.Delete(StorageFile);
            var text = new TextSettings();
            Assert.True(text.LoadFailed);
            Assert.Equal("Log In", text.LoginButton);
            Assert.True(File.Exists(StorageFile));

            // Truncated XML also fails the load, but the file must be left exactly as it was, not
            // overwritten with defaults.
            File.WriteAllText(StorageFile, "<text-entries><text name=");
            var broken = new TextSettings();
            Assert.True(broken.LoadFailed);
            Assert.Equal("Username", broken.Username);
            Assert.Equal("<text-entries><text name=", File.ReadAllText(StorageFile));

            // An exclusive lock makes the file unreadable; the load must fail without throwing and
            // still give defaults.
            using (new FileStream(StorageFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                var locked = new TextSettings();
                Assert.True(locked.LoadFailed);
                Assert.Equal("Username", locked.Username);
            }
        }
    }

    public class CookieTests
    {
        /// <summary>
        /// A client built on EmptySettings refuses this client's cookies, so validity depends on
        /// the stored settings used here.
        /// </summary>
        private readonly SwivelClient client = new SwivelClient(SwivelSettings.SettingsFromStorage);

        [Fact]
        public void TwoFactorCookieNamesItsUserAndIsOnlyTwoFactor()
        {
            var cookie = client.GetSwivelCookie("alice", DateTime.Now.AddHours(2));

            Assert.True(client.TwoFactorCookieValid(cookie));
            Assert.Equal("alice", client.GetCookieUsername(cookie));
            // Each cookie type passes only its own check, and the username getter for another type
            // gives null.
            Assert.False(client.SingleFactorCookieValid(cookie));
            Assert.False(client.CPCookieValid(cookie));
            Assert.Null(client.GetCPCookieUsername(cookie));
        }

        [Fact]
        public void SingleFactorAndChangePinCookiesAreAcceptedOnlyAsTheirOwnType()
        {
            var single = client.GetSingleFactorCookie("bob", DateTime.Now.AddHours(2));
            var changePin = client.GetChangePINCookie("carol", DateTime.Now.AddHours(2));

            Assert.True(client.SingleFactorCookieValid(single));
            Assert.False(client.TwoFactorCookieValid(single));
            Assert.Null(client.GetCookieUsername(single));
            Assert.True(client.CPCookieValid(changePin));
            Assert.Equal("carol", client.GetCPCookieUsername(changePin));
            Assert.False(client.TwoFactorCookieValid(changePin));
        }

        [Fact]
        public void ExpiredTamperedAndForeignCookiesAreRefused()
        {
            var cookie = client.GetSwivelCookie("alice", DateTime.Now.AddHours(2));
            var other = new SwivelClient(SwivelSettings.EmptySettings);

            // Refused cases, in order: an expiry already past, a username altered after creation,
            // a cookie cut to its first 42 characters, null, and a cookie checked by a client on
            // other settings.
            Assert.False(client.TwoFactorCookieValid(client.GetSwivelCookie("alice", DateTime.Now.AddSeconds(-1))));
            Assert.False(client.TwoFactorCookieValid(cookie.Replace("alice", "admin")));
            Assert.False(client.TwoFactorCookieValid(cookie.Substring(0, 42)));
            Assert.False(client.TwoFactorCookieValid(null));
            Assert.False(other.TwoFactorCookieValid(cookie));
        }

        [Fact]
        public void UpdateCookieRenewsOnlyAnAgedValidCookie()
        {
            var aged = client.GetSwivelCookie("alice", DateTime.Now.AddHours(1));
            var fresh = client.GetSwivelCookie("alice", DateTime.Now.AddHours(2));

            // UpdateCookie must return a new valid cookie for the same user when the old one is
            // valid with one hour left. Its ten characters from index 32 must also sort after the
            // old cookie's.
            var renewed = client.UpdateCookie(aged, CookieType.Swivel);

            Assert.True(client.TwoFactorCookieValid(renewed));
            Assert.Equal("alice", client.GetCookieUsername(renewed));
            Assert.True(string.CompareOrdinal(renewed.Substring(32, 10), aged.Substring(32, 10)) > 0);
            // It gives null for a cookie with two hours left, and for a cookie asked about as a
            // type it is not.
            Assert.Null(client.UpdateCookie(fresh, CookieType.Swivel));
            Assert.Null(client.UpdateCookie(aged, CookieType.Single));
        }
    }

    public class SwivelSettingsTests : IDisposable
    {
        private static readonly string StorageFile = SwivelSettings.CommonDataPath + "SwivelSettings.data";
        /// <summary>
        /// A fresh GUID name in the temp folder means no run meets a web.config left from an
        /// earlier one.
        /// </summary>
        private readonly string webConfig = Path.Combine(Path.GetTempPath(), "web" + Guid.NewGuid().ToString("N") + ".config");

        public void Dispose()
        {
            File.Delete(StorageFile);
            File.Delete(webConfig);
        }

        [Fact]
        public void StorageKeepsWhatWasWrittenAndItsCookieSecret()
        {
            File.Delete(StorageFile);
            var settings = SwivelSettings.SettingsFromStorage;
            settings.Server = "auth.example";
            settings.Port = 8181;
            settings.ShowTURing = false;
            settings.LoggingLevel = LogLevel.Debug;
            // The empty entry is expected to be dropped on reading, leaving two paths.
            settings.ExcludedPaths = new[] { "/a/", "", "/b/" };
            settings.WriteSettingsToStorage();

            var read = SwivelSettings.SettingsFromStorage;

            Assert.Equal("auth.example", read.Server);
            Assert.Equal(8181, read.Port);
            Assert.False(read.ShowTURing);
            Assert.Equal(LogLevel.Debug, read.LoggingLevel);
            Assert.Equal(new[] { "/a/", "/b/" }, read.ExcludedPaths);
            // The cookie secret must come back equal on every read of storage, not be made anew
            // each time.
            Assert.Equal(settings.CookieSecret, read.CookieSecret);
            Assert.Equal(settings.CookieSecret, SwivelSettings.SettingsFromStorage.CookieSecret);
            Assert.Equal("/pinsafe/Login.aspx", read.LogonUrl);
        }

        [Fact]
        public void WebConfigTakesTheSettingsAndGivesThemBackAndUp()
        {
            File.WriteAllText(webConfig, "<configuration><appSettings><add key=\"Other\" value=\"1\" /></appSettings></configuration>");
            var settings = SwivelSettings.SettingsFromStorage;
            settings.Context = "ctx";

            // The second argument sets RequiresSwivel in web.config: false reads back as false,
            // and null reads back as null.
            Assert.True(settings.SaveSettings(webConfig, false));
            var read = SwivelSettings.SettingsFromLocation(webConfig);
            Assert.Equal("ctx", read.Context);
            Assert.False(read.RequiresSwivel);
            Assert.Equal(settings.CookieSecret, read.CookieSecret);

            Assert.True(settings.SaveSettings(webConfig, null));
            Assert.Null(SwivelSettings.SettingsFromLocation(webConfig).RequiresSwivel);

            // RemoveSettings must strip every PINsafe. key yet keep the unrelated Other key;
            // Context then falls back to its default.
            SwivelSettings.RemoveSettings(webConfig);
            var text = File.ReadAllText(webConfig);
            Assert.Contains("key=\"Other\"", text);
            Assert.DoesNotContain("PINsafe.", text);
            Assert.Equal("pinsafe", SwivelSettings.SettingsFromLocation(webConfig).Context);
        }

        [Fact]
        public void UnreadableWebConfigGivesNullOrFalse()
        {
            // Unclosed XML makes reading give null and saving give false instead of throwing; a
            // missing file also reads as null.
            File.WriteAllText(webConfig, "<configuration>");
            Assert.Null(SwivelSettings.SettingsFromLocation(webConfig));
            Assert.False(SwivelSettings.EmptySettings.SaveSettings(webConfig, true));
            Assert.Null(SwivelSettings.SettingsFromLocation(webConfig + ".missing"));
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void MessagesBeyondTheLoggersLevelAreLeftOutButForcedOnesAreNot()
        {
            var log = SwivelSettings.CommonDataPath + "AuthControl.log";
            // The log file is shared and appended to, so a fresh GUID marks this run's lines and
            // older ones are filtered out.
            var mark = Guid.NewGuid().ToString("N");
            // At Warning level the error and warning are written but not info or trace. A logger
            // at Off writes nothing, even for an error, and ForceLog writes regardless of level.
            var logger = new Logger(LogLevel.Warning);

            logger.LogError("error " + mark);
            logger.LogWarning("warning " + mark, "Method", "File.cs");
            logger.LogInfo("info " + mark);
            logger.LogTrace("trace " + mark);
            new Logger(LogLevel.Off).LogError("off " + mark);
            Logger.ForceLog("forced " + mark);

            var lines = File.ReadAllLines(log).Where(line => line.Contains(mark)).ToList();
            Assert.Equal(3, lines.Count);
            Assert.Contains(" ERROR error " + mark, lines[0]);
            // The warning's method and file are appended in brackets after the text.
            Assert.EndsWith(" WARNING warning " + mark + " [Method in File.cs]", lines[1]);
            Assert.Contains(" FORCE forced " + mark, lines[2]);
        }
    }
}
