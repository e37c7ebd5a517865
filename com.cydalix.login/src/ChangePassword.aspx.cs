/*
 * Changes a user's Active Directory password and then tries to carry the user on to their next
 * step. On first load, PageLoad fills the username from the CHANGEPWD, PINSAFE or PINSAFECP
 * cookie, or from the query. It keeps the Source return URL in a hidden field that survives the
 * postback. The button handler validates the form and calls ActiveDirectoryClient. On success it
 * checks the Swivel cookies to choose an outcome: redirect to PIN change, or sign the user into
 * SharePoint with the new password and show a continue link, or show a link back to the logon
 * page. LinkTarget filters return URLs before they are rendered as links.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using com.cydalix.client;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.IdentityModel;

namespace com.cydalix.login
{
    public class ChangePassword : BasePage
    {
        protected HtmlImage imgLogo;
        protected Label lblTitle;
        protected HiddenField hfRedirectUrl;
        protected Label lblUsername;
        protected TextBox txtUsername;
        protected HtmlTableRow oldPasswordRow;
        protected Label lblOldPassword;
        protected TextBox txtOldPassword;
        protected HtmlTableRow newPasswordRow;
        protected Label lblNewPassword1;
        protected TextBox txtNewPassword1;
        protected HtmlTableRow newPasswordRow2;
        protected Label lblNewPassword2;
        protected TextBox txtNewPassword2;
        protected Button btnChangePassword;
        protected HtmlTableRow resetRow;
        protected HyperLink lnkReset;
        protected Label lblResult;
        protected Label lblFooter;

        /// <summary>
        /// Labels and titles are set on every request, because the code below returns early on
        /// postbacks and when password management is off.
        /// </summary>
        protected override void PageLoad(object sender, EventArgs e)
        {
            lblUsername.Text = text.Username + ":";
            lblOldPassword.Text = text.OldPassword + ":";
            lblNewPassword1.Text = text.NewPassword1 + ":";
            lblNewPassword2.Text = text.NewPassword2 + ":";
            imgLogo.Src = text.LogoFile;
            btnChangePassword.Text = text.ChangePasswordButton;
            Title = text.ChangePasswordPageTitle;
            lblTitle.Text = text.ChangePasswordPageHeader;
            lblFooter.Text = text.ChangePasswordPageFooter;

            // The reset link is offered only when both PIN reset and password reset are enabled.
            // Visibility is decided before the early returns, so it holds on postbacks as well.
            if (settings.ResetPinEnabled && settings.ResetPasswordEnabled) 
            {
                resetRow.Visible = true;
                lnkReset.Text = text.ForgottenPassword;
            }
            else
            {
                resetRow.Visible = false;
            }

            // Runs on postbacks too, so the form stays locked and the message stays shown after
            // any submit.
            if (!settings.ManageADPasswords)
            {
                // Disable if not
                txtUsername.Enabled = false;
                txtOldPassword.Enabled = false;
                txtNewPassword1.Enabled = false;
                txtNewPassword2.Enabled = false;
                btnChangePassword.Enabled = false;
                SetError(text.ChangePasswordDisabled);
                return;
            }

            // Prefilling happens only on first load; on postback the view state already holds the
            // username and the redirect URL.
            if (IsPostBack)
            {
                return;
            }

            lblResult.Text = "";
            string username = null;
            // Username sources in priority order: CHANGEPWD cookie value, then the user in the
            // PINSAFE cookie, then the user in the PINSAFECP cookie. A CHANGEPWD cookie with an
            // empty value yields "" rather than null, so the query fallback below is skipped and
            // the field is left editable.
            HttpCookie changePasswordCookie = Request.Cookies["CHANGEPWD"];
            if (changePasswordCookie != null)
            {
                username = changePasswordCookie.Value;            
            }
            else
            {
                HttpCookie swivelCookie = Request.Cookies["PINSAFE"];
                SwivelClient client = new SwivelClient(settings, text);
                if (swivelCookie != null)
                {
                    username = client.GetCookieUsername(swivelCookie.Value);
                }
                else
                {
                    HttpCookie cpCookie = Request.Cookies["PINSAFECP"];
                    if (cpCookie != null)
                    {
                        username = client.GetCPCookieUsername(cpCookie.Value);
                    }
                }
            }

            // Only a null username falls back to the query string; an empty string from a cookie
            // does not.
            if (username == null)
            {
                username = Request["username"];
            }
            
            // A known username is locked as read-only, and the reset link carries it URL-encoded,
            // for example "a b" becomes "a+b".
            if (!string.IsNullOrEmpty(username))
            {
                txtUsername.Text = username;
                txtUsername.ReadOnly = true;
                if (resetRow.Visible)
                {
                    lnkReset.NavigateUrl = "./Reset.aspx?username=" + HttpUtility.UrlEncode(username);
                }
            }

            if (!string.IsNullOrEmpty(Request["Source"]))
            {
                hfRedirectUrl.Value = Request["Source"];
            }

            // "both" in any letter case asks for password and PIN; any other non-null value, even
            // an empty one, shows the password-only message.
            string changeRequired = Request["changerequired"];
            if (changeRequired != null)
            {
                SetInfo(string.Compare(changeRequired, "both", StringComparison.OrdinalIgnoreCase) == 0
                            ? "You must change your password and PIN before next login."
                            : "You must change your password before next login.");
            }
        }

        /// <summary>
        /// Returns the URL unchanged if it is absolute with an http or https scheme, or relative
        /// with no colon before its first '/', '?' or '#'. Otherwise it returns an empty string;
        /// null and empty input come back as they are.
        /// </summary>
        private static string LinkTarget(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            Uri uri;
            // For example, "javascript:x()" parses as absolute with a non-http scheme and gives
            // "".
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? url : "";
            }
            // For "/sites/home?a=b:c" the first separator is at index 0, so the checked prefix is
            // empty, has no colon, and the URL is kept. For "mailto" without slashes the whole
            // string is checked.
            int end = url.IndexOfAny(new[] { '/', '?', '#' });
            return url.Substring(0, end < 0 ? url.Length : end).IndexOf(':') < 0 ? url : "";
        }

        private void SetError(string message)
        {
            SetComment(message, "error");
        }

        private void SetInfo(string message)
        {
            SetComment(message, "info");
        }

        private void SetComment(string message, string cssClass)
        {
            lblResult.Text = message;
            lblResult.CssClass = cssClass;
        }

        /// <summary>
        /// Each check ends the handler at the first problem found, so only one error shows at a
        /// time.
        /// </summary>
        protected void BtnChangePasswordClick(object sender, System.EventArgs e)
        {
            // Checked again here because the click event can still be posted while the form is
            // disabled.
            if (!settings.ManageADPasswords)
            {
                SetError(text.ChangePasswordDisabled);
                return;
            }

            string username = txtUsername.Text;
            if (string.IsNullOrEmpty(username))
            {
                SetError("No username entered");
                return;
            }

            string oldPassword = txtOldPassword.Text;
            if (string.IsNullOrEmpty(oldPassword))
            {
                SetError("Old Password not entered");
                return;
            }

            string newPassword1 = txtNewPassword1.Text;
            if (string.IsNullOrEmpty(newPassword1))
            {
                SetError("New Password not entered");
                return;
            }

            // An ordinal, case-sensitive comparison; an empty second field fails because the first
            // one was already required to be non-empty.
            if (!newPassword1.Equals(txtNewPassword2.Text))
            {
                SetError("New Passwords do not match");
                return;
            }

            ActiveDirectoryClient adClient = new ActiveDirectoryClient(settings, text);
            if (adClient.ChangePassword(username, oldPassword, newPassword1))
            {
                logger.LogInfo("Password successfully changed for \"" + username + "\"");
                StringBuilder result = new StringBuilder("Password successfully changed<br/>");
                bool authenticate = false;
                bool pinChangeRequired = false;
                // A valid PINSAFECP cookie means the user is mid-logon and must still change their
                // PIN. It takes priority over the PINSAFE cookie, which is then never examined.
                HttpCookie swivelCookie = Request.Cookies["PINSAFECP"];
                SwivelClient client = new SwivelClient(settings, text);
                if ((swivelCookie != null) && client.CPCookieValid(swivelCookie.Value))
                {
                    logger.LogTrace("PIN change required for user \"" + username + "\"");
                    authenticate = true;
                    pinChangeRequired = true;
                }
                // Without a pending PIN change, a PINSAFE cookie counts only if it passes the
                // level the settings require.
                if (!pinChangeRequired)
                {
                    swivelCookie = Request.Cookies["PINSAFE"];
                    if (swivelCookie != null)
                    {
                        // A null or true RequiresSwivel requires a two-factor cookie; false
                        // accepts a single-factor one.
                        if ((settings.RequiresSwivel == null || settings.RequiresSwivel == true)
                            ? client.TwoFactorCookieValid(swivelCookie.Value)
                            : client.SingleFactorCookieValid(swivelCookie.Value))
                        {
                            logger.LogTrace("Authentication complete for user \"" + username + "\"");
                            authenticate = true;
                        }
                    }
                }
                

                // If logged on attempt Sharepoint logon
                if (authenticate)
                {
                    // SharePoint sign-in uses the new password and runs before the PIN-change
                    // branch, so a session token may already be written when the user is
                    // redirected. Failure reasons are appended to result ahead of the link text.
                    bool spAuthenticated = CheckSharePointAuthentication(username, newPassword1, result);
                    logger.LogTrace(spAuthenticated ? "SharePoint authentication successful for user \"" + username + "\""
                                        : "SharePoint authentication failed for user \"" + username + "\"");

                    const string linkText = "Click <a href='{0}'>here</a> to continue to SharePoint";
                    const string nonSpLinkText = "Click <a href='{0}'>here</a> to log on";
                    string navigationLocation;
                    // An empty CHANGEPWD cookie dated yesterday makes the browser delete it, so
                    // later visits do not prefill the username from it.
                    HttpCookie changePwdCookie = new HttpCookie("CHANGEPWD", "")
                    {
                        Expires = DateTime.Now.AddDays(-1)
                    };
                    Response.SetCookie(changePwdCookie);
                    // For a pending PIN change the return URL is taken from the hidden field, then
                    // the request, and passed URL-encoded as source. For example, Source
                    // "/sites/a" gives ChangePinUrl + "?changerequired=pin&source=%2fsites%2fa".
                    if (pinChangeRequired)
                    {
                        // If PIN change required, redirect to PIN change page
                        navigationLocation = hfRedirectUrl.Value;
                        if (string.IsNullOrEmpty(navigationLocation))
                        {
                            navigationLocation = Request["Source"];
                        }
                        // The ?changerequired=pin suffix assumes ChangePinUrl has no query string
                        // of its own.
                        string pinChangeUrl = settings.ChangePinUrl + "?changerequired=pin";
                        if (!string.IsNullOrEmpty(navigationLocation))
                        {
                            pinChangeUrl += "&source=" + HttpUtility.UrlEncode(navigationLocation);
                        }
                        logger.LogTrace("Redirecting user \"" + username + "\" to change PIN page");
                        Response.Redirect(pinChangeUrl);
                        return;
                    }
                    // When SharePoint sign-in succeeded, the link points back to the requested
                    // page after LinkTarget filtering, which may leave an empty href.
                    if (spAuthenticated)
                    {
                        result.Append(linkText);
                        navigationLocation = hfRedirectUrl.Value;
                        if (string.IsNullOrEmpty(navigationLocation))
                        {
                            navigationLocation = Request["Source"];
                        }
                        // A rejected or missing return URL becomes an empty href, so the link
                        // targets the current page.
                        navigationLocation = LinkTarget(navigationLocation);
                    }
                    else
                    {
                        result.Append(nonSpLinkText);
                        // Otherwise the user is sent back to the logon page with their username
                        // prefilled.
                        navigationLocation = settings.LogonUrl + "?Username=" + HttpUtility.UrlEncode(username);
                    }
                    // result is used as a format string, so {0} in the appended link text receives
                    // the HTML-attribute-encoded target.
                    SetInfo(string.Format(result.ToString(), HttpUtility.HtmlAttributeEncode(navigationLocation)));
                }
            }
            else
            {
                // If set password failed report the reason
                string error = adClient.Error;
                // ActiveDirectoryClient's own reason is shown when it gives one; otherwise a
                // generic message is used.
                if (string.IsNullOrEmpty(error))
                {
                    error = "Password change failed";
                }
                logger.LogWarning("Change Password failed for user \"" + username + "\": " + error);
                SetError(error);
            }
        }

        /// <summary>
        /// Signs the user into SharePoint forms-based claims authentication and writes the session
        /// token into the response. It returns false on any missing piece and adds a reason to
        /// linkText, except when credentials are rejected, which is only logged.
        /// </summary>
        private bool CheckSharePointAuthentication(string username, string password, StringBuilder linkText)
        {
            if (SPContext.Current == null)
            {
                linkText.Append("Sharepoint context not found<br/>");
                logger.LogWarning("Sharepoint context not found");
                return false;

            }
            StringBuilder webApplication = new StringBuilder(Request.Url.Scheme);
            webApplication.Append("://");
            webApplication.Append(Request.Url.Host);
            if (!Request.Url.IsDefaultPort)
            {
                webApplication.Append(":");
                webApplication.Append(Request.Url.Port);
            }
            Uri url = null;
            SPWebApplication webApp;
            // A lookup that throws is treated the same as one that finds nothing, so control falls
            // through to the configured fallback.
            try
            {
                url = new Uri(webApplication.ToString());
                webApp = SPWebApplication.Lookup(url);
            }
            catch
            {
                webApp = null;
            }
            if (webApp == null)
            {
                if (string.IsNullOrEmpty(settings.WebApplication))
                {
                    linkText.Append(string.Format("Sharepoint web application \"{0}\" not found", webApplication));
                    logger.LogWarning(string.Format("Sharepoint web application \"{0}\" not found", webApplication));
                    return false;
                }
                // If main not found try using settings property
                url = new Uri(settings.WebApplication);
                webApp = SPWebApplication.Lookup(url);

                if (webApp == null)
                {
                    linkText.Append(string.Format("Sharepoint web application not found for \"{0}\" or for \"{1}\"", webApplication, settings.WebApplication));
                    logger.LogWarning(string.Format("Sharepoint web application not found for \"{0}\" or for \"{1}\"", webApplication, settings.WebApplication));
                    return false;
                }
            }
            // Only the Default zone's IIS settings are consulted.
            var iisSettings = webApp.IisSettings[SPUrlZone.Default];
            if (iisSettings == null)
            {
                linkText.Append("IIS settings not found");
                return false;
            }
            SPFormsAuthenticationProvider provider = iisSettings.FormsClaimsAuthenticationProvider;
            if (provider == null)
            {
                linkText.Append("Authentication provider not found");
                return false;
            }

            // Validates the credentials against the web application's membership and role
            // providers and asks for a persistent sign-in. A null result means the credentials
            // were rejected.
            var token = SPSecurityContext.SecurityTokenForFormsAuthentication(url, provider.MembershipProvider, provider.RoleProvider, username, password, SPFormsAuthenticationOption.PersistentSignInRequest);
            if (token == null)
            {
                logger.LogInfo("SharePoint authentication failed for user \"" + username + "\"");
                return false;
            }
            var authModule = SPFederationAuthenticationModule.Current;
            if (authModule == null)
            {
                linkText.Append("Federation authentication module not found");
                logger.LogError("Federation authentication module not found");
                return false;
            }
            // Sets the current principal and writes the SharePoint session token into the
            // response, completing the sign-in.
            authModule.SetPrincipalAndWriteSessionToken(token);
            return true;
        }
    }
}
