/*
 * Provides the ASP.NET Web Forms pages for a two-factor SharePoint sign-in. Login checks the
 * password with ActiveDirectoryClient, gets a cookie from SwivelClient (using the one-time code
 * when one is required), signs the user into SharePoint with a forms-claims token, and then
 * redirects. Reset takes a user through requesting a reset code and submitting it, which resets
 * the PIN and can optionally reset the directory password. Ping writes the result of
 * SwivelClient.Ping as 1 or 0, and SCImage streams a JPEG from the client. Login and Reset keep a
 * Source URL only if it is on the request's own host; otherwise they fall back to
 * settings.RedirectUrl.
 */
using System;
using System.Drawing;
using System.IdentityModel.Tokens;
using System.Text;
using System.Web;

namespace com.cydalix.login
{
    #region Login

    /// <summary>
    /// Sign-in page: the BtnLoginClick handler runs the whole sequence of password check,
    /// SwivelClient cookie, optional PIN or password change redirect, SharePoint token, cookie and
    /// final redirect, and reports every failure through the lblResult label.
    /// </summary>
    public class Login : BasePage
    {
        /// <summary>
        /// Name of the cookie carrying the value returned by SwivelClient; it is written only after
        /// SharePoint sign-in succeeds, or when a password change alone is required.
        /// </summary>
        public const string COOKIE_NAME = "PINSAFE";
        /// <summary>
        /// Name of the cookie written when the first client warning says the PIN expires soon.
        /// </summary>
        public const string CP_COOKIE_NAME = "PINSAFECP";
        /// <summary>
        /// Name of the session cookie holding the raw username when the directory password must be
        /// changed.
        /// </summary>
        public const string CPWD_COOKIE_NAME = "CHANGEPWD";
        public const string FEDAUTH_COOKIE_NAME = "FedAuth";
        public const string CSS_ERROR_CLASS = "error";
        public const string CSS_INFO_CLASS = "info";

        /// <summary>
        /// Compared only against the first entry of client.Warnings; a match sends the user to the
        /// PIN change page.
        /// </summary>
        private const string WARN_PIN_EXPIRY = "AGENT_WARN_PIN_EXPIRY";
        /// <summary>
        /// Compared against the first warning and also used as the text key for the error shown
        /// when the PIN has expired.
        /// </summary>
        private const string ERROR_PIN_EXPIRED = "AGENT_WARN_CHANGE_PIN";

        /// <summary>
        /// Set only by LoginSharePoint. Because a new page instance serves each request, it is
        /// false during PageLoad and tells BtnLoginClick whether SharePoint sign-in happened in
        /// this request.
        /// </summary>
        private bool loggedIn;

        /// <summary>
        /// Filled in PageLoad from settings, or from the default Membership provider's name when
        /// settings leave it empty.
        /// </summary>
        private string membershipProvider = "";

        protected System.Web.UI.HtmlControls.HtmlImage imgLogo;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.HiddenField hfRedirectUrl;
        protected System.Web.UI.WebControls.Label lblUsername;
        protected System.Web.UI.WebControls.TextBox txtUsername;
        protected System.Web.UI.WebControls.Label lblPassword;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.Button btnLogin2;
        protected System.Web.UI.HtmlControls.HtmlTableRow otcRow;
        protected System.Web.UI.WebControls.Label lblOTC;
        protected System.Web.UI.WebControls.TextBox txtOTC;
        protected System.Web.UI.WebControls.Button btnLogin;
        protected System.Web.UI.HtmlControls.HtmlTableRow imgRow;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnImage;
        protected System.Web.UI.HtmlControls.HtmlTableRow resetRow;
        protected System.Web.UI.WebControls.HyperLink lnkReset;
        protected System.Web.UI.WebControls.Label lblResult;
        protected System.Web.UI.WebControls.Label lblFooter;

        public Login()
        {
            this.loggedIn = false;
        }

        protected override bool IsLogon
        {
            get { return true; }
        }

        /// <summary>
        /// Localises the labels on every request, and only on the first GET copies the Source and
        /// Username query values into the form, so later postbacks keep whatever the user typed.
        /// </summary>
        protected override void PageLoad(object sender, System.EventArgs e)
        {
            this.lblUsername.Text = text.Username + ":";
            this.lblPassword.Text = text.Password + ":";
            this.lblOTC.Text = text.Otc + ":";
            this.imgLogo.Src = text.LogoFile;
            this.btnLogin.Text = text.LoginButton;
            this.btnLogin2.Text = text.LoginButton;
            this.btnImage.Value = text.ShowImageButton;
            this.Title = text.PageTitle;
            this.lblTitle.Text = text.PageHeader;
            this.lblFooter.Text = text.PageFooter;

            if (!IsPostBack)
            {

                this.lblResult.Text = "";
                if (!string.IsNullOrEmpty(Request["Source"]))
                {
                    // Storing Source in a hidden field preserves it across postbacks, where the
                    // query string may no longer carry it. RedirectSource reads this field first.
                    hfRedirectUrl.Value = Request["Source"];
                }

                if (!string.IsNullOrEmpty(Request["Username"]))
                {
                    this.txtUsername.Text = Request["Username"];
                }

            }
            // A configured provider name takes precedence; the default Membership provider is
            // consulted only when the setting is null or empty.
            this.membershipProvider = settings.MembershipProvider;

            if (string.IsNullOrEmpty(this.membershipProvider))
            {
                System.Web.Security.MembershipProvider provider = System.Web.Security.Membership.Provider;
                if (provider != null)
                {
                    this.membershipProvider = provider.Name;
                }
            }

            // The image row is shown when a TURing or message image is enabled. At this point
            // loggedIn is still false, so the row depends only on settings.
            imgRow.Visible = (settings.ShowTURing || settings.ShowMessage) && !loggedIn;
        }

        /// <summary>
        /// Validates the inputs first. The OTC is demanded only when LoginRequired says the user
        /// needs a second factor, and each failure sets the error label and returns before any
        /// directory or SharePoint call is made.
        /// </summary>
        protected void BtnLoginClick(object sender, EventArgs e)
        {
            string username = txtUsername.Text;
            string password = txtPassword.Text;
            string otc = txtOTC.Text;

            if (String.IsNullOrEmpty(username))
            {
                SetError(text.UsernameMissing);
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                SetError(text.PasswordMissing);
                return;
            }

            com.cydalix.client.SwivelClient client = new com.cydalix.client.SwivelClient(settings, text);

            bool loginRequired = LoginRequired(username, client);

            if (loginRequired && string.IsNullOrEmpty(otc))
            {
                SetError(text.OtcMissing);
                return;
            }

            string source = RedirectSource;
            
            // The return code drives everything below: 0 is plain success, the two password-change
            // codes count as authenticated but force a change page, and any other value is a
            // failure.
            int rv = new com.cydalix.client.ActiveDirectoryClient(settings, text).CheckPassword(username, password);
            
            bool changePassword = rv == com.cydalix.client.ActiveDirectoryClient.ERROR_PASSWORD_EXPIRED || rv == com.cydalix.client.ActiveDirectoryClient.ERROR_PASSWORD_MUST_CHANGE;
            bool adAuthenticated = rv == 0 || changePassword;

            if (changePassword)
            {
                logger.LogWarning("User \"" + username + "\" must change their password.");
            }

            // One expiry, two hours ahead in server local time, is shared by the SwivelClient
            // cookie and by the PINSAFE and PINSAFECP cookies so that they lapse together.
            DateTime expiryTime = DateTime.Now.AddHours(2.0);
            // The loginRequired argument here comes from settings.RequiresSwivel alone, where null
            // counts as required, and not from the LoginRequired result above. A null result means
            // no cookie was issued and leads to the error branches at the end.
            string pinsafeCookie = GetPinsafeCookie(username, otc, expiryTime, settings.RequiresSwivel != false, adAuthenticated || rv == -1, client);

            if (pinsafeCookie != null)
            {
                logger.LogTrace("Swivel authentication for user \"" + username + "\" successful");

                string[] warnings = client.Warnings;
                bool changePin = false;
                bool pinExpired = false;

                // Only the first warning is examined. A null or empty array leaves both flags
                // false and the flow proceeds to a normal sign-in.
                if (warnings != null && warnings.Length > 0 && warnings[0] != null)
                {
                    if (warnings[0].Equals(WARN_PIN_EXPIRY))
                    {
                        logger.LogTrace("PIN will expire soon for user \"" + username + "\"");
                        changePin = true;
                        SetChangePINCookie(expiryTime, client, username);

                    }
                    if (warnings[0].Equals(ERROR_PIN_EXPIRED))
                    {
                        logger.LogInfo("PIN has expired for user \"" + username + "\"");
                        pinExpired = true;
                    }
                }

                // An expired PIN stops the login with an error and hides the image row, and no
                // cookies are written.
                if (pinExpired)
                {
                    logger.LogInfo("PIN expired for user \"" + username + "\"");
                    SetError(text.GetText(ERROR_PIN_EXPIRED));
                    imgRow.Visible = false;
                    return;
                }
                else
                {
                    // When a password change is needed, SharePoint sign-in is skipped entirely and
                    // the flow continues at the changePassword block below.
                    if( !changePassword )
                    {
                        if( changePin )
                        {
                            logger.LogTrace("Redirecting user \"" + username + "\" to PIN change page,");
                            StringBuilder url = new StringBuilder(settings.ChangePinUrl);
                            // The separator depends on whether the configured URL already has a
                            // query. For example, with a change PIN URL of /ChangePin.aspx and
                            // username "a b", the result is
                            // /ChangePin.aspx?username=a+b&changerequired=pin, plus &Source=...
                            // when a source is set.
                            url.Append( settings.ChangePinUrl.IndexOf( '?' ) > 0 ? "&" : "?");
                            url.Append("username=");
                            url.Append( HttpUtility.UrlEncode(username) );
                            url.Append("&changerequired=pin");
                            if (!string.IsNullOrEmpty(source))
                            {
                                url.Append("&Source=");
                                url.Append(HttpUtility.UrlEncode(source));
                            }
                            // Passing true ends the response here, so the return is only a guard;
                            // the PINSAFECP cookie set earlier travels with the redirect.
                            Response.Redirect(url.ToString(), true);
                            return;
                        }

                        // Returns null after setting its own error message when the SharePoint
                        // context, web application, IIS settings or forms provider is missing, or
                        // when the credentials are rejected.
                        SecurityToken token = SPAuthenticate(username, password);
                        logger.LogTrace("SharePoint authentication for user \"" + username + "\" " + (token == null ? "failed" : "succeeded"));

                        if (token != null)
                        {
                            logger.LogTrace("Attempting to authenticate user \"" + username + "\" to SharePoint");

                            if (!LoginSharePoint(token))
                            {
                                logger.LogTrace("Unable to authenticate user \"" + username + "\" to SharePoint.");
                                SetError(text.SharePointLoginError);
                                return;
                            }
                            else
                            {
                                logger.LogTrace("Setting Swivel authentication cookie for \"" + username + "\"");

                                // The PINSAFE cookie is written only after the SharePoint session
                                // token has been set, so a failed SharePoint sign-in leaves no
                                // SwivelClient cookie behind.
                                System.Web.HttpCookie swivelCookie = GetSwivelCookie(expiryTime, pinsafeCookie);
                                Response.SetCookie(swivelCookie);
                                                                
                                // AuthUrl takes priority over Source. With a source it becomes
                                // AuthUrl?Source=<encoded>&mobile=0, and without one
                                // AuthUrl?mobile=0; the query is always started with '?'.
                                string redirectUrl = settings.AuthUrl;
                                if (!string.IsNullOrEmpty(redirectUrl))
                                {
                                    if (!string.IsNullOrEmpty(source))
                                    {
                                        redirectUrl = redirectUrl + "?Source=" + HttpUtility.UrlEncode(source);
                                        redirectUrl += "&mobile=0";
                                    }
                                    else
                                    {
                                        redirectUrl += "?mobile=0";
                                    }
                                    logger.LogTrace("Redirecting user \"" + username + "\" to authentication URL \"" + redirectUrl + "\"");
                                    // Response.Redirect with one argument ends the response, so
                                    // the logging and checks after this point do not run.
                                    Response.Redirect(redirectUrl);
                                }
                                else if(!string.IsNullOrEmpty(source))
                                {
                                    logger.LogTrace("Redirecting user \"" + username + "\" to source URL \"" + source + "\"");
                                    Response.Redirect(source);
                                }
                                else
                                {
                                    logger.LogTrace("No redirection specified for user \"" + username + "\"");
                                    // Reached only when neither AuthUrl nor a local Source is
                                    // available; loggedIn is true here, so the error at the end is
                                    // skipped.
                                    SetInfo("Authentication succeeded");
                                }
                            }
                        }
                        else
                        {
                            logger.LogTrace("SharePoint token for \"" + username + "\" is null");
                        }
                    }
                }

                // Reached only for the password-change codes, because a successful SharePoint path
                // has already redirected or set loggedIn.
                if (changePassword)
                {
                    logger.LogInfo("Authentication successful for user \"" + username + "\", but password change required.");
                    string redirectUrl = ChangePasswordUrl(source, username);

                    // No expiry or HttpOnly flag is set on this cookie, so it lasts for the
                    // browser session and carries the username unencoded.
                    HttpCookie changePwdCookie = new HttpCookie(CPWD_COOKIE_NAME, username);
                    Response.SetCookie(changePwdCookie);

                    // Both flags produce changerequired=both; ChangePasswordUrl has already
                    // started the query, so '&' is correct here.
                    if (changePin)
                    {
                        redirectUrl += "&changerequired=both";
                    }
                    else
                    {
                        redirectUrl += "&changerequired=password";
                    }

                    imgRow.Visible = false;

                    // When a PIN change is also pending, only the PINSAFECP cookie set earlier
                    // accompanies the redirect and PINSAFE is withheld.
                    if (!changePin)
                    {
                        HttpCookie swivelCookie = GetSwivelCookie(expiryTime, pinsafeCookie);
                        Response.SetCookie(swivelCookie);
                    }
                    
                    Response.Redirect(redirectUrl, true);
                }
                else if (!loggedIn)
                {
                    logger.LogWarning("Authentication failed for user \"" + username + "\"");
                    SetError(text.SharePointLoginError);
                }
            }
            else if (rv == 0)
            {
                logger.LogInfo("User \"" + username + "\" authenticated successfully to AD, but was rejected by SharePoint");
                SetError(text.SharePointLoginError);
            }
            else
            {
                logger.LogInfo("User \"" + username + "\" failed to authenticate to AD: return code was " + rv);
                SetError(text.SharePointLoginError);
            }

            logger.LogTrace("End of authentication process for user \"" + username + "\"");
        }

        /// <summary>
        /// Returns null without calling the client when the directory check failed. Otherwise it
        /// returns a two-factor cookie built from the OTC when loginRequired is true, or a
        /// single-factor cookie from the username alone.
        /// </summary>
        private static string GetPinsafeCookie(string username, string otc, DateTime expiryTime, bool loginRequired, bool authenticated, com.cydalix.client.SwivelClient client)
        {
            if (!authenticated)
            {
                return null;
            }
            if (loginRequired)
            {
                return client.Login(username, "", otc, expiryTime);
            }
            return client.GetSingleFactorCookie(username, expiryTime);
        }

        /// <summary>
        /// Resolution order is the hidden field, then the Source request value, then
        /// settings.RedirectUrl. The configured value also replaces any candidate that fails
        /// IsLocalUrl, and it may itself be null or empty, which callers check for.
        /// </summary>
        private string RedirectSource
        {
            get
            {
                string redirectUrl = hfRedirectUrl.Value;
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    redirectUrl = Request["Source"];
                }
                if (string.IsNullOrEmpty(redirectUrl) || !IsLocalUrl(redirectUrl))
                {
                    redirectUrl = settings.RedirectUrl;
                }
                return redirectUrl;
            }
        }

        /// <summary>
        /// Resolves the candidate against the current request URL, so a relative path such as
        /// /sites/a inherits the request's host and passes. An absolute URL passes only with an
        /// http or https scheme and a host equal to the request host, compared ignoring case; the
        /// port is not compared.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            Uri target;
            if (!Uri.TryCreate(Request.Url, url, out target))
            {
                return false;
            }
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Requests a PIN-change value from the client and stores it in an HttpOnly cookie with the
        /// shared expiry, scoped to the configured domain when one is set. Otherwise the cookie is
        /// scoped to the host.
        /// </summary>
        private void SetChangePINCookie(DateTime expiryTime, com.cydalix.client.SwivelClient client, string username)
        {
            string cookieValue = client.GetChangePINCookie(username, expiryTime);

            System.Web.HttpCookie cookie = new System.Web.HttpCookie(CP_COOKIE_NAME,cookieValue);
            cookie.Expires = expiryTime;
            cookie.HttpOnly = true;

            if (!string.IsNullOrEmpty(settings.AuthenticationDomain))
            {
                cookie.Domain = settings.AuthenticationDomain;
            }

            Response.SetCookie(cookie);
        }

        /// <summary>
        /// Builds, but does not send, the PINSAFE cookie with the same expiry, HttpOnly and domain
        /// rules as the PIN-change cookie. Callers add it with Response.SetCookie.
        /// </summary>
        private System.Web.HttpCookie GetSwivelCookie(DateTime expiryTime, string pinsafeCookie)
        {
            System.Web.HttpCookie swivelCookie = new System.Web.HttpCookie(COOKIE_NAME,pinsafeCookie);
            swivelCookie.Expires = expiryTime;
            swivelCookie.HttpOnly = true;

            if (!string.IsNullOrEmpty(settings.AuthenticationDomain))
            {
                swivelCookie.Domain = settings.AuthenticationDomain;
            }

            return swivelCookie;
        }

        /// <summary>
        /// Always starts the query itself, using '&amp;' if the configured URL already contains '?'
        /// after its first character. This lets callers append &amp;changerequired=... directly,
        /// giving for example ...?username=bob&amp;Source=%2fsites%2fa.
        /// </summary>
        private string ChangePasswordUrl(string source, string username)
        {
            StringBuilder url = new StringBuilder(settings.ChangePasswordUrl);
            url.Append(url.ToString().IndexOf('?') > 0 ? "&" : "?");
            url.Append("username=");
            url.Append(HttpUtility.UrlEncode(username));
            if (!string.IsNullOrEmpty(source))
            {
                url.Append("&Source=");
                url.Append(HttpUtility.UrlEncode(source));
            }
            return url.ToString();
        }

        /// <summary>
        /// Writing the session token through the current federation module is what signs the user
        /// into SharePoint. The method records the outcome in loggedIn and returns it, and a
        /// missing module also sets the error label.
        /// </summary>
        private bool LoginSharePoint(SecurityToken token)
        {
            Microsoft.SharePoint.IdentityModel.SPFederationAuthenticationModule module = Microsoft.SharePoint.IdentityModel.SPFederationAuthenticationModule.Current;
            if (module == null)
            {
                SetError("Federation authentication module not found");
                loggedIn = false;
            }
            else
            {
                module.SetPrincipalAndWriteSessionToken(token);
                loggedIn = true;
            }

            return this.loggedIn;
        }

        /// <summary>
        /// Finds the SharePoint web application for the current request's address, falling back to
        /// settings.WebApplication. It takes the Default zone's forms-claims membership and role
        /// providers and asks SharePoint to issue a token for the username and password.
        /// </summary>
        private SecurityToken SPAuthenticate(string username, string password)
        {
            if (Microsoft.SharePoint.SPContext.Current == null) 
            {
                SetError("Sharepoint context not found");
                logger.LogWarning("SharePoint context not found");
                return null;
            }

            string spUrlString = SharePointUrl;

            Uri uri = null;
            Microsoft.SharePoint.Administration.SPWebApplication webApp;
            
            // Lookup failures and malformed URLs are treated as "not found" so that the configured
            // fallback application can be tried.
            try
            {
                uri = new Uri(spUrlString);
                webApp = Microsoft.SharePoint.Administration.SPWebApplication.Lookup(uri);
            }
            catch
            {
                webApp = null;
            }

            if (webApp == null)
            {
                if (string.IsNullOrEmpty(settings.WebApplication))
                {
                    SetError("Sharepoint web application \"" + spUrlString + "\" not found");
                    logger.LogWarning("Sharepoint web application \"" + spUrlString + "\" not found");
                    return null;
                }

                uri = new Uri(settings.WebApplication);
                webApp = Microsoft.SharePoint.Administration.SPWebApplication.Lookup(uri);

                if (webApp == null)
                {
                    SetError("Sharepoint web application not found for \"" + spUrlString + "\" or for \"" + settings.WebApplication + "\"");
                    logger.LogWarning("Sharepoint web application not found for \"" + spUrlString + "\" or for \"" + settings.WebApplication + "\"");
                    return null;
                }
            }

            System.Web.Security.MembershipProvider memberProvider = null;
            System.Web.Security.RoleProvider roleProvider = null;

            // Only the Default zone is consulted, so providers configured on other zones are not
            // used for the token.
            Microsoft.SharePoint.Administration.SPIisSettings iisSettings = webApp.IisSettings[Microsoft.SharePoint.Administration.SPUrlZone.Default];
            if (iisSettings == null)
            {
                SetError("IIS settings not found");
                logger.LogError("IIS settings not found");
                return null;
            }
            else
            {
                Microsoft.SharePoint.Administration.SPFormsAuthenticationProvider provider = iisSettings.FormsClaimsAuthenticationProvider;
                if (provider == null)
                {
                    SetError("Authentication provider not found");
                    logger.LogError("Authentication provider not found");
                    return null;
                }
                else
                {
                    memberProvider = provider.MembershipProvider;
                    roleProvider = provider.RoleProvider;
                }
            }

            // The uri passed is whichever address resolved the web application, either the
            // request's or the configured fallback.
            return Microsoft.SharePoint.SPSecurityContext.SecurityTokenForFormsAuthentication(uri, memberProvider, roleProvider, username, password, Microsoft.SharePoint.SPFormsAuthenticationOption.PersistCookie );            
        }

        private string SharePointUrl
        {
            get
            {
                StringBuilder url = new StringBuilder(Request.Url.Scheme);
                url.Append("://");
                url.Append(Request.Url.Host);
                if (!Request.Url.IsDefaultPort)
                {
                    url.Append(":");
                    url.Append(Request.Url.Port);
                }
                return url.ToString();
            }
        }

        /// <summary>
        /// RequiresSwivel is a nullable flag: an explicit false turns the second factor off for
        /// everyone, while null or true require it. The exception is when non-client users are
        /// allowed and the client reports that the username does not exist.
        /// </summary>
        private bool LoginRequired(string username, com.cydalix.client.SwivelClient client)
        {
            bool loginRequired = true;

            if (settings.RequiresSwivel != null && !settings.RequiresSwivel.Value)
            {
                loginRequired = false;
            }
            else if (settings.AllowNonSwivelUsers)
            {
                if (!client.UserExists(username))
                {
                    loginRequired = false;
                }
            }
            
            return loginRequired;
        }

        private void SetError(string message)
        {
            SetComment(message, Login.CSS_ERROR_CLASS);
        }

        private void SetInfo(string message)
        {
            SetComment(message, Login.CSS_INFO_CLASS);
        }

        /// <summary>
        /// All messages go to the one result label, so each call replaces the previous message and
        /// its CSS class.
        /// </summary>
        private void SetComment(string message, string cssClass)
        {
            this.lblResult.Text = message;
            this.lblResult.CssClass = cssClass;
        }

    }

    #endregion Login

    /// <summary>
    /// Health endpoint: builds a client from configuration rather than from BasePage settings and
    /// writes "1" or "0" as the whole response body.
    /// </summary>
    public class Ping : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            com.cydalix.client.SwivelClient client = new com.cydalix.client.SwivelClient(com.cydalix.client.SwivelSettings.SettingsFromConfiguration);
            Response.Write(client.Ping() ? "1" : "0");
        }

    }

    #region Reset

    /// <summary>
    /// Two-step reset page: GetCodeClick asks the client to send a reset code, and ResetClick
    /// submits the code to reset the PIN and optionally the directory password. CheckResetCode
    /// switches the visible controls between these stages.
    /// </summary>
    public class Reset : BasePage
    {
        /// <summary>
        /// Set true after a code is requested, or after a failed reset, to show the code entry
        /// stage. Like isReset, it starts false on every request because each request gets a new
        /// page instance.
        /// </summary>
        private bool requested;
        /// <summary>
        /// Set only by a successful ResetClick, which switches CheckResetCode to the finished stage
        /// with a Close button.
        /// </summary>
        private bool isReset;
        private readonly com.cydalix.client.SwivelClient client;
        protected System.Web.UI.HtmlControls.HtmlImage imgLogo;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.HiddenField hfRedirectUrl;
        protected System.Web.UI.HtmlControls.HtmlTableRow trUsername;
        protected System.Web.UI.WebControls.Label lblUsername;
        protected System.Web.UI.WebControls.TextBox txtUsername;
        protected System.Web.UI.HtmlControls.HtmlTableRow trResetCode;
        protected System.Web.UI.WebControls.Label lblResetCode;
        protected System.Web.UI.WebControls.TextBox txtResetCode;
        protected System.Web.UI.HtmlControls.HtmlTableRow trResetPwd;
        protected System.Web.UI.WebControls.CheckBox chkResetPwd;
        protected System.Web.UI.HtmlControls.HtmlTableRow trButtons;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdButtons;
        protected System.Web.UI.WebControls.Button btnReset;
        protected System.Web.UI.WebControls.Button btnGetCode;
        protected System.Web.UI.WebControls.Label lblResult;
        protected System.Web.UI.WebControls.Label lblFooter;

        public Reset()
        {
            // The page relies on settings and text being usable at construction, because the
            // client is built here before any event runs.
            this.client = new com.cydalix.client.SwivelClient(settings, text);
            this.Load += new System.EventHandler(this.PageLoad);
        }

        private string Username
        {
            get { return this.txtUsername.Text; }
            set { this.txtUsername.Text = value; }
        }

        private string ResetCode
        {
            get { return this.txtResetCode.Text; }
            set { this.txtResetCode.Text = value; }
        }

        /// <summary>
        /// A disabled PIN reset hides every input row and the buttons and returns early. Otherwise
        /// the page runs CheckResetCode with the default flags, which shows the request-code stage
        /// before any click handler can change it.
        /// </summary>
        protected override void PageLoad(object sender, System.EventArgs e)
        {
            if (!settings.ResetPinEnabled)
            {
                this.trUsername.Visible = false;
                this.trResetCode.Visible = false;
                this.trResetPwd.Visible = false;
                this.tdButtons.Visible = false;
                SetError(text.ResetDisabled);
                return;
            }
            if (!settings.ResetPasswordEnabled)
            {
                this.trResetPwd.Visible = false;
            }

            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request["Source"]))
                {
                    hfRedirectUrl.Value = Request["Source"];
                }

                if (!string.IsNullOrEmpty(Request["username"]))
                {
                    Username = Request["username"];
                }
            }

            // Load runs before postback click handlers, so here this always applies the default
            // state; the handlers call it again after changing the flags.
            CheckResetCode();

            this.lblUsername.Text = text.Username + ":";
            // The code label is only filled when CheckResetCode left its row visible.
            if (trResetCode.Visible)
            {
                this.lblResetCode.Text = text.ResetCode + ":";
            }
            this.imgLogo.Src = text.LogoFile;
            this.Title = text.ResetPageTitle;
            this.lblTitle.Text = text.ResetPageHeader;
            this.lblFooter.Text = text.ResetPageFooter;
        }

        /// <summary>
        /// Maps the two flags to three stages. Finished (isReset) re-enables the username, shows
        /// Get Code and Close, and clears requested. Requested locks the username and shows the
        /// code field, Reset button and password checkbox. The default stage shows only the
        /// username and Get Code.
        /// </summary>
        private void CheckResetCode()
        {
            if (isReset)
            {
                this.ResetCode = "";
                this.txtUsername.ReadOnly = false;
                this.btnReset.Visible = false;
                this.btnGetCode.Visible = true;
                this.btnGetCode.Text = text.GetResetCodeButton;
                this.trResetCode.Visible = false;
                this.btnCancel.Text = text.ResetCloseButton;
                this.chkResetPwd.Visible = false;
                this.requested = false;
            }
            else
            {
                if (requested)
                {
                    this.txtUsername.ReadOnly = true;
                    this.ResetCode = "";
                    this.btnReset.Visible = true;
                    this.btnReset.Text = text.ResetButton;
                    this.btnGetCode.Visible = false;
                    this.trResetCode.Visible = true;
                    this.btnCancel.Text = text.ResetCancelButton;
                    this.chkResetPwd.Visible = true;
                }
                else
                {
                    this.txtUsername.ReadOnly = false;
                    this.btnReset.Visible = false;
                    this.btnGetCode.Visible = true;
                    this.btnGetCode.Text = text.GetResetCodeButton;
                    this.trResetCode.Visible = false;
                    this.btnCancel.Text = text.ResetCancelButton;
                    this.chkResetPwd.Visible = false;
                }
            }
        }

        /// <summary>
        /// On success the client has accepted the request, so the page moves to the code entry
        /// stage. On failure the client's error is written to the log only, and the user sees a
        /// generic message.
        /// </summary>
        protected void GetCodeClick(object sender, System.EventArgs e)
        {
            this.ClearMessage();

            if (client.RequestResetCode(Username))
            {
                requested = true;
                logger.LogInfo("Reset code requested for user \"" + Username + "\"");
                CheckResetCode();
            }
            else
            {
                requested = false;
                SetError("Request reset code failed");
                logger.LogInfo("Reset code request failed for user \"" + Username + "\": " + client.ErrorMessage);
            }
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
            this.lblResult.Text = message;
            this.lblResult.CssClass = cssClass;
        }

        private void ClearMessage()
        {
            this.lblResult.Text = "";
        }

        /// <summary>
        /// The enabled check is repeated because a postback can reach this handler directly. The
        /// name is HTML-encoded for the message, since the label renders its text as markup and the
        /// message contains line breaks, while log entries use the raw username.
        /// </summary>
        protected void ResetClick(object sender, System.EventArgs e)
        {
            if (!settings.ResetPinEnabled)
            {
                SetError(text.ResetDisabled);
                return;
            }
            this.ClearMessage();

            string name = HttpUtility.HtmlEncode(Username);
            if (client.ResetPIN(Username, ResetCode))
            {
                this.isReset = true;
                bool isError = false;
                logger.LogInfo(string.Format(text.ResetPinSuccess, Username));
                StringBuilder message = new StringBuilder(string.Format(text.ResetPinSuccess, name));
                // A password reset is attempted only after the PIN reset succeeds, and only when
                // both the setting and the checkbox allow it. A null new password or a failed
                // alert turns the whole message into an error but keeps the PIN success text.
                if (settings.ResetPasswordEnabled && chkResetPwd.Checked)
                {
                    com.cydalix.client.ActiveDirectoryClient adClient = new com.cydalix.client.ActiveDirectoryClient(settings, text);
                    string newPwd = adClient.ResetPassword(Username);
                    if (newPwd == null)
                    {
                        message.Append("<br/>");
                        message.AppendFormat(text.ResetPasswordFailed, name, string.IsNullOrEmpty(adClient.Error) ? "" : adClient.Error);
                        isError = true;
                    }
                    else
                    {
                        message.Append("<br/>");
                        logger.LogInfo(string.Format(text.ResetPasswordSuccess, Username));
                        if( adClient.SendResetPasswordAlert(Username, newPwd) )
                        {
                            message.AppendFormat(text.ResetPasswordSuccess, name);
                        }
                        else
                        {
                            message.AppendFormat(text.ResetPasswordSendFailed, name);
                            isError = true;
                        }
                    }
                }
                // The forward link uses the same local-or-configured rule as Login and is
                // attribute-encoded before being inserted into the link template.
                string redirectUrl = RedirectSource;

                if (!string.IsNullOrEmpty(redirectUrl))
                {
                    message.Append("<br/>");
                    message.AppendFormat(this.text.ForwardLink, HttpUtility.HtmlAttributeEncode(redirectUrl));
                }

                if (isError)
                {
                    this.SetError(message.ToString());
                }
                else
                {
                    this.SetInfo(message.ToString());
                }
                CheckResetCode();
            }
            else
            {
                logger.LogWarning(string.Format(text.ResetPinFailed, Username, client.ErrorMessage));
                SetError(string.Format(text.ResetPinFailed, name, client.ErrorMessage));
                // The code field stays, so that the user can try again.
                requested = true;
                CheckResetCode();
            }
            // Clears the entered code after every attempt, successful or not.
            this.ResetCode = "";
        }

        /// <summary>
        /// Same order as Login.RedirectSource: hidden field, then Source, then settings.RedirectUrl
        /// when the candidate is empty or not on the request's host.
        /// </summary>
        private string RedirectSource
        {
            get
            {
                string redirectUrl = hfRedirectUrl.Value;
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    redirectUrl = Request["Source"];
                }
                if (string.IsNullOrEmpty(redirectUrl) || !IsLocalUrl(redirectUrl))
                {
                    redirectUrl = settings.RedirectUrl;
                }
                return redirectUrl;
            }
        }

        /// <summary>
        /// Accepts relative paths and http or https URLs whose host matches the request host,
        /// ignoring case; anything that cannot be resolved returns false.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            Uri target;
            if (!Uri.TryCreate(Request.Url, url, out target))
            {
                return false;
            }
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// With no resolvable redirect target the click does nothing and the page simply
        /// re-renders.
        /// </summary>
        protected void CancelClick(object sender, System.EventArgs e)
        {
            string redirectUrl = RedirectSource;

            if (!string.IsNullOrEmpty(redirectUrl))
            {
                Response.Redirect(redirectUrl);
            }
        }

    }

    #endregion Reset

    
    /// <summary>
    /// Streams an image fetched from the client for a session and username. The type is chosen from
    /// the query, or from settings when the query omits it, and any non-200 result from the client
    /// becomes the response status code.
    /// </summary>
    public class SCImage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string sessionID = Request["sessionid"];
            string username = Request["username"];
            string type = Request["type"];

            com.cydalix.client.SwivelSettings settings = com.cydalix.client.SwivelSettings.SettingsFromConfiguration;
            com.cydalix.client.SwivelClient client = new com.cydalix.client.SwivelClient(settings);

            if (type == null)
            {
                // Without an explicit type, TURing takes precedence over message. If neither is
                // enabled the empty type falls through to the 400 branch.
                type = settings.ShowTURing ? "turing" : settings.ShowMessage ? "message" : "";
            }

            int rv;
            Image pic;

            if ("turing".Equals(type))
            {
                pic = client.GetImage(sessionID, username, out rv);
            }
            else if( "message".Equals(type))
            {
                pic = client.GetMessage(sessionID, username, out rv);
            }
            else
            {
                rv = 400;
                pic = null;
            }
            // A 200 result with a null picture still sends the JPEG headers but an empty body.
            if (rv != 200)
            {
                Response.StatusCode = rv;
            }
            else
            {
                Response.ContentType = "image/jpg";
                Response.AddHeader("Content-Disposition", "inline; filename=turing.jpg");
                if( pic != null )
                {
                    pic.Save(Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            // Disposes the picture on every path after it has been written, or when it was fetched
            // but not sent.
            pic?.Dispose();
            Response.Flush();
        }
    }
}
