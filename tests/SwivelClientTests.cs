/*
 * Calls the client class directly against the running authentication server. Each test checks the
 * return values and the ErrorMessage, Warnings and Request properties the client holds after the
 * call. ServerSettings builds settings on each call, and tests change port, context or flags on
 * their own copy. Some tests change server state, so they either restore it or rely on a code
 * being single-use.
 */
using System;
using System.IO;
using com.cydalix.client;
using Xunit;

namespace com.cydalix.tests
{
    /// <summary>
    /// Runs against the authentication-server stand-in that stubs/start.sh starts on 127.0.0.1:8080.
    /// </summary>
    public class SwivelClientTests
    {
        /// <summary>
        /// Where the stand-in writes reset codes and reset PINs.
        /// </summary>
        internal static readonly string DataFolder = Path.Combine(Ui.OutFolder, "stubs", "data");

        /// <summary>
        /// Sets the host, port, context path and shared secret. Tests that want an unreachable
        /// server move Port to 8089 on their copy.
        /// </summary>
        internal static SwivelSettings ServerSettings()
        {
            var settings = SwivelSettings.EmptySettings;
            settings.Server = "127.0.0.1";
            settings.Port = 8080;
            settings.Context = "pinsafe";
            settings.Secret = "secret";
            return settings;
        }

        /// <summary>
        /// Unlike the single-argument constructor used elsewhere, this one also passes a
        /// TextSettings.
        /// </summary>
        private static SwivelClient Client()
        {
            return new SwivelClient(ServerSettings(), new TextSettings());
        }

        [Fact]
        public void PingFindsTheServerOnlyWhereItIs()
        {
            var elsewhere = ServerSettings();
            elsewhere.Port = 8089;

            Assert.True(Client().Ping());
            // A port where nothing answers makes Ping return false rather than throw.
            Assert.False(new SwivelClient(elsewhere).Ping());
        }

        [Fact]
        public void UserExistsAndStartSessionKnowOnlyTheServersUsers()
        {
            var client = Client();

            Assert.True(client.UserExists("alice"));
            // An unknown user gets an empty session string, not null.
            Assert.NotEqual("", client.StartSession("alice"));
            Assert.False(client.UserExists("nobody"));
            Assert.Equal("", client.StartSession("nobody"));
        }

        [Fact]
        public void LoginGivesACookieOnlyForTheRightOtc()
        {
            var client = Client();

            // The arguments are username, an empty second argument, one-time code and cookie
            // expiry. The result is the cookie, or null with ErrorMessage set.
            var cookie = client.Login("alice", "", "1111", DateTime.Now.AddHours(2));
            Assert.Equal("alice", client.GetCookieUsername(cookie));

            // A separate client keeps the earlier successful call's state out of the check on
            // ErrorMessage.
            var refused = Client();
            Assert.Null(refused.Login("alice", "", "9999", DateTime.Now.AddHours(2)));
            Assert.Equal("Swivel login failed for alice", refused.ErrorMessage);
        }

        [Fact]
        public void ServerErrorCodeIsShownInItsCustomText()
        {
            var client = Client();

            Assert.Null(client.Login("frank", "", "6666", DateTime.Now.AddHours(2)));
            // This account's failure comes back as the configured text instead of the generic
            // login failure.
            Assert.Equal("Your account has been locked. Please contact the system administrator.", client.ErrorMessage);
        }

        [Fact]
        public void UnknownUsersPassOnlyWhenAllowed()
        {
            var settings = ServerSettings();
            settings.AllowNonSwivelUsers = true;
            var client = new SwivelClient(settings);

            // With AllowNonSwivelUsers on, an unknown user still gets a cookie, but ErrorMessage
            // records that the user is unknown. A known user still needs the right code.
            Assert.NotNull(client.Login("nobody", "", "", DateTime.Now.AddHours(2)));
            Assert.Equal("User nobody not known to Swivel", client.ErrorMessage);
            Assert.Null(client.Login("alice", "", "9999", DateTime.Now.AddHours(2)));
            // The default settings refuse unknown users.
            Assert.Null(Client().Login("nobody", "", "", DateTime.Now.AddHours(2)));

            settings.Port = 8089;
            // An unreachable server refuses unknown users even with the flag on.
            Assert.Null(new SwivelClient(settings).Login("nobody", "", "", DateTime.Now.AddHours(2)));
        }

        [Fact]
        public void LoginPassesOnTheServersWarning()
        {
            var client = Client();

            Assert.NotNull(client.Login("dave", "", "4444", DateTime.Now.AddHours(2)));
            // A successful login can still carry server warnings, collected in order in Warnings.
            Assert.Equal(new[] { "AGENT_WARN_PIN_EXPIRY" }, client.Warnings);
        }

        [Fact]
        public void ChangePinNeedsTheOldOtcAndTheNewOneLogsIn()
        {
            var client = Client();

            // The arguments are username, two empty arguments, old code and new code. A wrong old
            // code fails with its own message.
            Assert.False(client.ChangePin("bob", "", "", "0000", "2223"));
            Assert.Equal("The Old OTC was incorrect", client.ErrorMessage);
            Assert.True(client.ChangePin("bob", "", "", "2222", "2223"));
            // The finally block puts the original code back, so reruns and other tests still find
            // it.
            try
            {
                Assert.NotNull(client.Login("bob", "", "2223", DateTime.Now.AddHours(2)));
                Assert.Null(client.Login("bob", "", "2222", DateTime.Now.AddHours(2)));
            }
            finally
            {
                client.ChangePin("bob", "", "", "2223", "2222");
            }
        }

        [Fact]
        public void ResetPinTakesTheCodeTheServerSentOnce()
        {
            var client = Client();

            // A code is rejected before one was requested. The one the server writes to DataFolder
            // works once, and an unknown user cannot request one.
            Assert.False(client.ResetPIN("carol", "000000"));
            Assert.True(client.RequestResetCode("carol"));
            var code = File.ReadAllText(Path.Combine(DataFolder, "carol.resetcode"));
            Assert.True(client.ResetPIN("carol", code));
            Assert.False(client.ResetPIN("carol", code));
            Assert.False(client.RequestResetCode("nobody"));
        }

        [Fact]
        public void CustomMessageAndImageComeBackAsImages()
        {
            var client = Client();
            int status;

            // Custom and session images come back 320 pixels wide with status 200.
            Assert.True(client.SendCustomMessage("alice", "Your password is new"));
            var message = client.GetMessage(null, "alice", out status);
            Assert.Equal(200, status);
            Assert.Equal(320, message.Width);

            var image = client.GetImage(client.StartSession("alice"), null, out status);
            Assert.Equal(200, status);
            Assert.Equal(320, image.Width);

            // A null session gives a 1-pixel image rather than an exception.
            Assert.Equal(1, client.GetImage(null, null, out status).Width);

            var elsewhere = ServerSettings();
            elsewhere.Context = "nosuch";
            // A wrong context path also gives the 1-pixel image, with a non-200 status.
            Assert.Equal(1, new SwivelClient(elsewhere).GetImage("session", null, out status).Width);
            Assert.NotEqual(200, status);
        }

        [Fact]
        public void SendRequestXmlReturnsTheRawResponse()
        {
            // The request XML is sent as given, and the response comes back unparsed.
            var response = Client().SendRequestXml("<?xml version=\"1.0\"?><SASRequest><Action>ping</Action></SASRequest>");

            Assert.Contains("<Result>PASS</Result>", response);
        }

        [Fact]
        public void DomainPrefixAndSuffixAreDroppedOnlyWhenSet()
        {
            var settings = ServerSettings();
            // With both flags set, the part before a '\' or '/' and the part after '@' are
            // dropped. Request then shows the bare username that was sent.
            settings.IgnoreDomainPrefix = true;
            settings.IgnoreDomainSuffix = true;
            var client = new SwivelClient(settings);

            Assert.True(client.UserExists(@"DOMAIN\alice"));
            Assert.Contains("<Username>alice</Username>", client.Request);
            Assert.True(client.UserExists("DOMAIN/alice@domain.local"));
            Assert.Contains("<Username>alice</Username>", client.Request);

            var plain = Client();
            // Without the flags the full name is sent, and the server does not know it.
            Assert.False(plain.UserExists("alice@domain.local"));
            Assert.Contains("<Username>alice@domain.local</Username>", plain.Request);
        }
    }
}
