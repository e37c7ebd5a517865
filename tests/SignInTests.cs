/*
 * Posts form fields to the sign-in, change-PIN, change-password, reset and helper pages, then
 * checks bodies, redirects and the cookies set. Register builds one baseline for every test:
 * directory password management on, directory admin credentials, and PIN and password reset
 * enabled. Each test may then override that baseline. The expected outcomes rest on fixed accounts
 * the authentication server knows, each with its own password and one-time code. Some of those
 * accounts warn of PIN expiry, some are locked, and some are unknown to the server. Tests that
 * change or reset a PIN or password change server state, so later sign-ins in the same test use
 * the new value.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using com.cydalix.client;
using Xunit;

namespace com.cydalix.tests
{
    /// <summary>
    /// The sign-in pages in the stand-in site, against the authentication-server and directory
    /// stand-ins, after the configuration tool's code added the site.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// Source is unencoded here, but redirects built from it come back with '/' as %2f.
        /// </summary>
        private const string LoginPage = "/pinsafe/Login.aspx?Source=/default.aspx";

        /// <summary>
        /// configure runs last inside the callback, so it can undo any baseline setting, as the
        /// tests that turn ManageADPasswords back off do.
        /// </summary>
        private static void Register(bool requiresSwivel = true, Action<SwivelSettings> configure = null)
        {
            Site.Register(requiresSwivel, settings =>
            {
                settings.ManageADPasswords = true;
                settings.UserAccount = "cn=admin,dc=example,dc=com";
                settings.UserPassword = "admin";
                settings.ResetPinEnabled = true;
                settings.ResetPasswordEnabled = true;
                configure?.Invoke(settings);
            });
        }

        /// <summary>
        /// Fields are concatenated without URL-encoding, so the arguments must already be
        /// form-safe. The tests pass btnLogin2 for password-only sign-in and the default btnLogin
        /// otherwise.
        /// </summary>
        private static Site.Reply SignIn(string username, string password, string otc, string button = "btnLogin")
        {
            return Site.Post(LoginPage, "txtUsername=" + username + "&txtPassword=" + password + "&txtOTC=" + otc + "&" + button + "=Log+In");
        }

        [Fact]
        public void RightSignInSetsBothCookiesAndGoesOnThroughTheAuthUrl()
        {
            Register();

            var reply = SignIn("alice", "alice-pass", "1111");

            // Success sets both PINSAFE and FedAuth on this reply and goes on through the
            // authenticate URL, not straight to Source. The two cookies together then open the
            // page.
            Assert.Equal("/_layouts/15/Authenticate.aspx?Source=%2fdefault.aspx&mobile=0", reply.Location);
            Assert.Equal("alice", Site.Client().GetCookieUsername(reply.Cookie("PINSAFE").Value));
            var page = Site.Get("/default.aspx", "PINSAFE=" + reply.Cookie("PINSAFE").Value, "FedAuth=" + reply.Cookie("FedAuth").Value);
            Assert.Contains("Signed in as alice", page.Body);

            // An encoded Source that carries its own query survives the round trip: the
            // authenticate URL redirects to the decoded path and query.
            var withQuery = Site.Post("/pinsafe/Login.aspx?Source=%2fdefault.aspx%3fa%3d1%26b%3d2", "txtUsername=alice&txtPassword=alice-pass&txtOTC=1111&btnLogin=Log+In");
            Assert.Equal("/default.aspx?a=1&b=2", Site.Get(withQuery.Location).Location);
        }

        [Fact]
        public void MissingFieldsWrongOtcAndWrongPasswordAreRefused()
        {
            Register();

            // Each empty field gives its own message.
            Assert.Contains("No username has been entered", SignIn("", "alice-pass", "1111").Body);
            Assert.Contains("No password has been entered", SignIn("alice", "", "1111").Body);
            Assert.Contains("No one-time code has been entered", SignIn("alice", "alice-pass", "").Body);
            // A wrong one-time code and a wrong directory password produce the same message, and
            // neither sets the login cookie.
            var wrongOtc = SignIn("alice", "alice-pass", "9999");
            Assert.Contains("Sharepoint authentication failed", wrongOtc.Body);
            Assert.Null(wrongOtc.Cookie("PINSAFE"));
            var wrongPassword = SignIn("alice", "wrong", "1111");
            Assert.Contains("Sharepoint authentication failed", wrongPassword.Body);
            Assert.Null(wrongPassword.Cookie("PINSAFE"));
            // A wrong password also withholds the change-PIN cookie, even for the account whose
            // correct sign-in gets one.
            Assert.Null(SignIn("dave", "wrong", "4444").Cookie("PINSAFECP"));
        }

        [Fact]
        public void PinExpiryGoesToChangePinAndExpiredPinIsTold()
        {
            Register();

            // The account that warns of PIN expiry is sent to ChangePin with its username,
            // changerequired=pin and Source. It gets a PINSAFECP cookie naming it.
            var expiring = SignIn("dave", "dave-pass", "4444");
            Assert.Equal("/pinsafe/ChangePin.aspx?username=dave&changerequired=pin&Source=%2fdefault.aspx", expiring.Location);
            Assert.Equal("dave", Site.Client().GetCPCookieUsername(expiring.Cookie("PINSAFECP").Value));

            // A locked account gets a message in the page instead of a redirect.
            Assert.Contains("Your PIN has expired and your account has become locked", SignIn("erin", "erin-pass", "5555").Body);
        }

        [Fact]
        public void OneFactorSiteSignsInWithoutOtcWhereSharePointAcceptsThePassword()
        {
            // On a one-factor site with directory password management off, the password alone is
            // enough, and the cookie issued is single-factor.
            Register(false, settings => settings.ManageADPasswords = false);

            var reply = SignIn("alice", "alice-pass", "", "btnLogin2");
            Assert.Equal("/_layouts/15/Authenticate.aspx?Source=%2fdefault.aspx&mobile=0", reply.Location);
            Assert.True(Site.Client().SingleFactorCookieValid(reply.Cookie("PINSAFE").Value));

            // A wrong password yields no FedAuth cookie, so the site would not let the request in.
            Assert.Null(SignIn("alice", "wrong", "", "btnLogin2").Cookie("FedAuth"));
        }

        [Fact]
        public void ChangePinNeedsMatchingOtcsAndTheNewOneSignsIn()
        {
            Register();
            // The page takes the username from the query string; the form carries the old code and
            // two copies of the new one.
            const string page = "/pinsafe/ChangePin.aspx?username=grace";

            // The refused post leaves the old code valid, since the next post reuses it
            // successfully.
            Assert.Contains("New OTCs do not match", Site.Post(page, "txtOldOtc=7777&txtNewOtc1=7778&txtNewOtc2=7779&btnChangePin=Change").Body);
            Assert.Contains("Change PIN succeeded", Site.Post(page, "txtOldOtc=7777&txtNewOtc1=7778&txtNewOtc2=7778&btnChangePin=Change").Body);

            Assert.NotNull(SignIn("grace", "grace-pass", "7778").Cookie("PINSAFE"));
        }

        [Fact]
        public void ChangePasswordIsRefusedWhenOffOrWrongAndTheNewOneSignsIn()
        {
            const string page = "/pinsafe/ChangePassword.aspx?username=heidi&Source=/default.aspx";
            // With password management off, even a plain GET shows the disabled message. The next
            // Register restores the baseline.
            Register(configure: settings => settings.ManageADPasswords = false);
            Assert.Contains("Password Change is disabled", Site.Get(page).Body);

            Register();
            // The change-password posts carry a valid two-factor cookie for the same user, minted
            // by the client.
            var signedIn = "PINSAFE=" + Site.Client().GetSwivelCookie("heidi", DateTime.Now.AddHours(2));
            Assert.Contains("The old password is incorrect", Site.Post(page, "txtOldPassword=wrong&txtNewPassword1=heidi-new&txtNewPassword2=heidi-new&btnChangePassword=Change", signedIn).Body);
            var changed = Site.Post(page, "txtOldPassword=heidi-pass&txtNewPassword1=heidi-new&txtNewPassword2=heidi-new&btnChangePassword=Change", signedIn);
            Assert.Contains("Password successfully changed<br/>Click <a href=", changed.Body);

            // Afterwards only the new password signs in; the one-time code is unchanged.
            Assert.NotNull(SignIn("heidi", "heidi-new", "8888").Cookie("PINSAFE"));
            Assert.Null(SignIn("heidi", "heidi-pass", "8888").Cookie("PINSAFE"));
        }

        [Fact]
        public void ResetGivesACodeThatResetsThePinAndTheDirectoryPassword()
        {
            Register();
            // The encoded query inside Source must reappear, decoded and HTML-escaped, in the link
            // shown after the reset.
            const string page = "/pinsafe/Reset.aspx?username=ivan&Source=%2fdefault.aspx%3fa%3d1%26b%3d2";

            // Asking for a code returns the form with the code field. The server writes the code
            // to a file in DataFolder, and the test reads it from there.
            var requested = Site.Post(page, "txtUsername=ivan&btnGetCode=Get+Reset+Code");
            Assert.Contains("txtResetCode", requested.Body);
            var code = File.ReadAllText(Path.Combine(SwivelClientTests.DataFolder, "ivan.resetcode"));
            // chkResetPwd=on asks for the directory password reset as well, so both success
            // messages appear.
            var reset = Site.Submit(page, requested.Body, "txtResetCode=" + code + "&chkResetPwd=on&btnReset=Reset");

            Assert.Contains("PIN reset for user \"ivan\"", reset.Body);
            Assert.Contains("Password reset for user \"ivan\"", reset.Body);
            Assert.Contains("href='/default.aspx?a=1&amp;b=2'", reset.Body);
            Assert.Contains("value=\"Close\"", reset.Body);
            // After the reset the server writes the user's new code to a file. Signing in with the
            // old password and that code is refused.
            var otc = File.ReadAllText(Path.Combine(SwivelClientTests.DataFolder, "ivan.otc"));
            Assert.Null(SignIn("ivan", "ivan-pass", otc).Cookie("PINSAFE"));
            int status;
            // The message image fetched for the user must have at least one pixel whose red
            // component is below 128, so it is not plain white.
            var alert = new Bitmap(new SwivelClient(SwivelClientTests.ServerSettings()).GetMessage(null, "ivan", out status));
            Assert.Contains(Enumerable.Range(0, alert.Width).SelectMany(x => Enumerable.Range(0, alert.Height).Select(y => alert.GetPixel(x, y).R)), red => red < 128);

            // The apostrophe is percent-encoded in the query and the form, and comes back
            // HTML-encoded as &#39; in the failure text. A wrong code keeps the code field on the
            // page for another try.
            const string other = "/pinsafe/Reset.aspx?username=o%27hara";
            var wrong = Site.Submit(other, Site.Post(other, "txtUsername=o%27hara&btnGetCode=Get+Reset+Code").Body, "txtResetCode=000000&btnReset=Reset");
            Assert.Contains("PIN reset failed for user \"o&#39;hara\"", wrong.Body);
            Assert.Contains("txtResetCode", wrong.Body);
        }

        [Fact]
        public void CheckUserPingAndImagePagesAnswer()
        {
            // Even with ShowTURing off, SCImage still serves the turing image.
            Register(configure: settings => settings.ShowTURing = false);

            Assert.StartsWith("True", Site.Get("/pinsafe/CheckUser.aspx?username=alice").Body);
            Assert.StartsWith("False", Site.Get("/pinsafe/CheckUser.aspx?username=nobody").Body);
            // Ping answers "1" while the server is reachable, and "0" after re-registering on a
            // port where nothing answers.
            Assert.Equal("1", Site.Get("/pinsafe/Ping.aspx").Body.Trim());
            Assert.Equal(200, Site.Get("/pinsafe/SCImage.aspx?username=alice&type=turing").Status);
            Assert.Equal(200, Site.Get("/pinsafe/SCImage.aspx?username=alice&type=message").Status);
            // SCImage without a type parameter is rejected with 400.
            Assert.Equal(400, Site.Get("/pinsafe/SCImage.aspx?username=alice").Status);

            Register(configure: settings => settings.Port = 8089);
            Assert.Equal("0", Site.Get("/pinsafe/Ping.aspx").Body.Trim());
        }

        [Fact]
        public void UnknownUsersAreToldWhereToGoOrSignInWithTheirPasswordOnly()
        {
            // These settings are rendered into the login page as JSON. A set redirect URL shows as
            // RedirectUnknownUsers true.
            Register(configure: settings =>
            {
                settings.AllowNonSwivelUsers = true;
                settings.UnknownRedirectUrl = "http://127.0.0.1:8090/elsewhere";
            });

            var page = Site.Get(LoginPage).Body;

            Assert.Contains("\"AllowNonSwivelUsers\":true,\"RedirectUnknownUsers\":true", page);
            Assert.Contains("\"RedirectUrl\":\"http://127.0.0.1:8090/elsewhere\"", page);

            // An account unknown to the server signs in by password alone and gets through the
            // same way as a known one.
            var reply = SignIn("judy", "judy-pass", "", "btnLogin2");
            Assert.Equal("/_layouts/15/Authenticate.aspx?Source=%2fdefault.aspx&mobile=0", reply.Location);
            Assert.Contains("Signed in as judy", Site.Get("/default.aspx", "PINSAFE=" + reply.Cookie("PINSAFE").Value, "FedAuth=" + reply.Cookie("FedAuth").Value).Body);
        }
    }
}
