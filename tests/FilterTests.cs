/*
 * Drives the registered request filter through real requests: each test calls Site.Register, sends
 * hand-built cookie strings with Site.Get, and checks the status, Location, body and any cookie
 * set in the reply. The cookies come from the client that Site.Client returns for the registered
 * configuration.
 */
using System;
using com.cydalix.config;
using Xunit;

namespace com.cydalix.tests
{
    /// <summary>
    /// The filter in the stand-in site, registered there by the configuration tool's code.
    /// </summary>
    public class FilterTests
    {
        /// <summary>
        /// Joins a cookie name and value with no escaping, so values must already be cookie-safe.
        /// </summary>
        private static string Cookie(string name, string value)
        {
            return name + "=" + value;
        }

        /// <summary>
        /// This is the second cookie the filter wants beside the login cookie; without it, even a
        /// fresh login cookie is cleared and redirected, as the stale case below shows.
        /// </summary>
        private const string FedAuth = "FedAuth=YWxpY2U=";

        [Fact]
        public void TwoFactorSiteLetsInOnlyValidCookiesAndSendsTheRestToTheirPages()
        {
            Site.Register(true);
            var client = Site.Client();
            // Both cookies expire in the future. The filter passes the two-hour one untouched but
            // answers the one-hour one with a new valid cookie.
            var fresh = client.GetSwivelCookie("alice", DateTime.Now.AddHours(2));
            var aged = client.GetSwivelCookie("alice", DateTime.Now.AddHours(1));

            // Source gets only the path, with '/' encoded as %2f, then mobile=0, then the original
            // query re-encoded so that %20 becomes '+'.
            var none = Site.Get("/default.aspx?x=1&y=a%20b");
            Assert.Equal(302, none.Status);
            Assert.Equal("/pinsafe/Login.aspx?Source=%2fdefault.aspx&mobile=0&x=1&y=a+b", none.Location);

            var signedIn = Site.Get("/default.aspx", Cookie("PINSAFE", fresh), FedAuth);
            Assert.Equal(200, signedIn.Status);
            Assert.Contains("Signed in as alice", signedIn.Body);
            Assert.Null(signedIn.Cookie("PINSAFE"));

            var refreshed = Site.Get("/default.aspx", Cookie("PINSAFE", aged), FedAuth).Cookie("PINSAFE");
            Assert.True(client.TwoFactorCookieValid(refreshed.Value));
            Assert.NotEqual(aged, refreshed.Value);

            var stale = Site.Get("/default.aspx", Cookie("PINSAFE", fresh));
            Assert.StartsWith("/pinsafe/Login.aspx?", stale.Location);
            // The cleared cookie may come back either flagged expired or with an epoch-era expiry,
            // so both are accepted.
            Assert.True(stale.Cookie("PINSAFE").Expired || stale.Cookie("PINSAFE").Expires.Year == 1970);

            // On a site registered with true, a single-factor cookie is refused even with the
            // second cookie present.
            var oneFactor = Site.Get("/default.aspx", Cookie("PINSAFE", client.GetSingleFactorCookie("alice", DateTime.Now.AddHours(2))), FedAuth);
            Assert.Equal(302, oneFactor.Status);

            // A change-PIN cookie leads to ChangePin rather than to login, but only when the
            // second cookie is sent too.
            var changePin = Site.Get("/default.aspx", Cookie("PINSAFECP", client.GetChangePINCookie("dave", DateTime.Now.AddHours(2))), FedAuth);
            Assert.Equal("/pinsafe/ChangePin.aspx?Source=%2fdefault.aspx&mobile=0", changePin.Location);
            var changePinStale = Site.Get("/default.aspx", Cookie("PINSAFECP", client.GetChangePINCookie("dave", DateTime.Now.AddHours(2))));
            Assert.StartsWith("/pinsafe/Login.aspx?", changePinStale.Location);

            // A CHANGEPWD cookie outranks a valid login cookie.
            var changePassword = Site.Get("/default.aspx", Cookie("PINSAFE", fresh), "CHANGEPWD=alice");
            Assert.Equal("/pinsafe/ChangePassword.aspx?Source=%2fdefault.aspx&mobile=0", changePassword.Location);
        }

        [Fact]
        public void ExcludedPathsAndTheSignInPagesPass()
        {
            // '/public/' matches as a path prefix and './open.aspx' matches that page in any
            // folder. The 404s show those requests reached the site without a redirect.
            Site.Register(true, settings => settings.ExcludedPaths = new[] { "/public/", "./open.aspx" });

            Assert.Equal(404, Site.Get("/public/page.aspx").Status);
            Assert.Equal(404, Site.Get("/any/where/open.aspx").Status);
            // Only the named sign-in pages under /pinsafe are open; other pages there are still
            // redirected.
            Assert.NotEqual(302, Site.Get("/pinsafe/Login.aspx").Status);
            Assert.NotEqual(302, Site.Get("/pinsafe/ChangePin.aspx").Status);
            Assert.Equal(302, Site.Get("/pinsafe/other.aspx").Status);
            Assert.Equal("/", Site.Get("/_layouts/15/Authenticate.aspx?Source=/").Location);
        }

        [Fact]
        public void OneFactorSiteAcceptsASingleFactorCookie()
        {
            // With false the rule is reversed: single-factor cookies pass and two-factor ones are
            // refused.
            Site.Register(false);
            var client = Site.Client();

            Assert.Equal(200, Site.Get("/default.aspx", Cookie("PINSAFE", client.GetSingleFactorCookie("alice", DateTime.Now.AddHours(2))), FedAuth).Status);
            Assert.Equal(302, Site.Get("/default.aspx", Cookie("PINSAFE", client.GetSwivelCookie("alice", DateTime.Now.AddHours(2))), FedAuth).Status);
        }

        [Fact]
        public void UnregisteredFilterLetsEveryoneIn()
        {
            Site.Register(true);
            Assert.Equal(302, Site.Get("/default.aspx").Status);

            // Removing the filter from the config file only takes effect after the restart.
            ConfigUtil.UnregisterFilter(Site.WebConfig);
            Site.Restart();

            Assert.Equal(200, Site.Get("/default.aspx").Status);
        }
    }
}
