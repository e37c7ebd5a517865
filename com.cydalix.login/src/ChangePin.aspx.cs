/*
 * Changes a user's Swivel PIN, using one-time codes (OTCs) for the old and new values. PageLoad
 * fills labels, shows the optional image and reset rows, and prefills the username from the
 * PINSAFECP cookie or the query. It stores Source in a hidden field. The button handler validates
 * the codes and calls SwivelClient.ChangePin. When a valid PINSAFECP cookie exists, it swaps that
 * cookie for a two-hour PINSAFE cookie. It ends by showing a continue link chosen by whether a
 * SharePoint FedAuth cookie is present.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using com.cydalix.client;

namespace com.cydalix.login
{
    public class ChangePin : BasePage
    {
        protected HtmlImage imgLogo;
        protected Label lblTitle;
        protected HiddenField hfRedirectUrl;
        protected Label lblUsername;
        protected TextBox txtUsername;
        protected HtmlTableRow oldOtcRow;
        protected Label lblOldOtc;
        protected TextBox txtOldOtc;
        protected HtmlTableRow newOtcRow;
        protected Label lblNewOtc1;
        protected TextBox txtNewOtc1;
        protected HtmlTableRow newOtcRow2;
        protected Label lblNewOtc2;
        protected TextBox txtNewOtc2;
        protected Button btnChangePin;
        protected HtmlTableRow imgRow;
        protected HtmlInputButton btnImage;
        protected HtmlImage imgTuring;
        protected HtmlTableRow resetRow;
        protected HyperLink lnkReset;
        protected Label lblResult;
        protected Label lblFooter;

        /// <summary>
        /// Titles and button text are set on every request. Everything after the postback check
        /// runs only on first load, so the result label, row visibility and image source persist
        /// through view state.
        /// </summary>
        protected override void PageLoad(object sender, System.EventArgs e)
        {
            lblUsername.Text = text.Username + ":";
            lblOldOtc.Text = text.OldOtc + ":";
            lblNewOtc1.Text = text.NewOtc1 + ":";
            lblNewOtc2.Text = text.NewOtc2 + ":";
            imgLogo.Src = text.LogoFile;
            btnChangePin.Text = text.ChangePinButton;
            btnImage.Value = text.ShowImageButton;

            Title = text.ChangePinPageTitle;
            lblTitle.Text = text.ChangePinPageHeader;
            lblFooter.Text = text.ChangePinPageFooter;
            if (IsPostBack)
            {
                return;
            }
            lblResult.Text = "";

            // imgRow holds the button and image that show the user's image for reading their
            // one-time code.
            imgRow.Visible = settings.ShowTURing;

            resetRow.Visible = settings.ResetPinEnabled;
            if (resetRow.Visible)
            {
                lnkReset.Text = text.ForgottenPin;
            }

            HttpCookie cpCookie = Request.Cookies["PINSAFECP"];
            SwivelClient client = new SwivelClient(settings, text);
            // A PINSAFECP cookie takes priority even if it yields no username; the query value is
            // used only when no cookie exists.
            var username = cpCookie != null ? client.GetCPCookieUsername(cpCookie.Value) : Request["username"];
            if (!string.IsNullOrEmpty(username))
            {
                txtUsername.Text = username;
                txtUsername.ReadOnly = true;
                if (!IsPostBack)
                {
                    // The random number changes the image URL on each load, so the browser fetches
                    // a fresh image instead of a cached one.
                    imgTuring.Src = "./SCImage.aspx?username=" + HttpUtility.UrlEncode(username) + "&random=" + new Random().Next();
                }

                if (resetRow.Visible)
                {
                    lnkReset.NavigateUrl = "./Reset.aspx?username=" + HttpUtility.UrlEncode(username);
                }
            }

            if (!string.IsNullOrEmpty(Request["Source"]))
            {
                hfRedirectUrl.Value = Request["Source"];
            }

            // Any non-empty value shows the notice; the parameter's content is not examined.
            if (!string.IsNullOrEmpty(Request["changeRequired"]))
            {
                SetInfo("You must change your PIN before next login.");
            }
        }

        private static string LinkTarget(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? url : "";
            }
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
        /// Validation stops at the first problem, so only one error shows at a time. The new code
        /// must be entered twice and match exactly.
        /// </summary>
        protected void BtnChangePinClick(object sender, System.EventArgs e)
        {
            string username = txtUsername.Text;
            if (string.IsNullOrEmpty(username))
            {
                SetError("No username entered");
                return;
            }

            string oldOtc = txtOldOtc.Text;
            if (string.IsNullOrEmpty(oldOtc))
            {
                SetError("Old OTC not entered");
                return;
            }

            string newOtc1 = txtNewOtc1.Text;
            if (string.IsNullOrEmpty(newOtc1))
            {
                SetError("New OTC not entered");
                return;
            }

            if (!newOtc1.Equals(txtNewOtc2.Text))
            {
                SetError("New OTCs do not match");
                return;
            }

            SwivelClient client = new SwivelClient(settings, text);
            // The two empty arguments go to SwivelClient.ChangePin alongside the old and new OTCs.
            if (!client.ChangePin(username, "", "", oldOtc, newOtc1))
            {
                // The image row is hidden after any submit, because a used image is not shown
                // again.
                imgRow.Visible = false;

                string error = client.ErrorMessage;
                if (string.IsNullOrEmpty(error))
                {
                    SetError(text.ChangePinError);
                }
                else
                {
                    SetError(text.ChangePinError + ":<br/>" + error);
                }
                return;
            }

            imgRow.Visible = false;
            string source = Request["Source"];
            // The replacement PINSAFE cookie and its server-side value share this two-hour expiry.
            DateTime expires = DateTime.Now.AddHours(2);
            HttpCookie cpCookie = Request.Cookies["PINSAFECP"];
            // Only a valid PINSAFECP cookie for the same user, compared case-insensitively, is
            // upgraded. On a mismatch the handler stops with an error even though the PIN change
            // has already succeeded.
            if (cpCookie != null && client.CPCookieValid(cpCookie.Value))
            {
                if (string.Compare(client.GetCPCookieUsername(cpCookie.Value), username, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    SetError("Wrong username for Change PIN");
                    return;
                }

                // A null cookie value leaves both cookies untouched, so the user keeps the
                // PINSAFECP cookie.
                string cookieValue = client.GetSwivelCookie(username, expires);
                if (cookieValue != null)
                {
                    var swivelCookie = new HttpCookie("PINSAFE", cookieValue)
                    {
                        Expires = expires,
                        HttpOnly = true
                    };
                    if (!string.IsNullOrEmpty(settings.AuthenticationDomain))
                    {
                        swivelCookie.Domain = settings.AuthenticationDomain; 
                    }
                    Response.SetCookie(swivelCookie);

                    // Replacing PINSAFECP with an empty value and DateTime.MinValue expiry makes
                    // the browser drop it once the PINSAFE cookie is issued.
                    cpCookie = new HttpCookie("PINSAFECP")
                    {
                        Value = "",
                        Expires = DateTime.MinValue
                    };
                    Response.SetCookie(cpCookie);
                }
            }

            // Unlike ChangePassword, the request's Source is preferred here, and the hidden field
            // is used only when it is empty.
            if (string.IsNullOrEmpty(source))
            {
                source = hfRedirectUrl.Value;
            }

            string redirectUrl;
            // FedAuth is the session cookie written by SharePoint's federation authentication
            // module.
            if (null != Request.Cookies["FedAuth"]) // SharePoint logon
            {
                redirectUrl = settings.AuthUrl;
                if (!string.IsNullOrEmpty(redirectUrl))
                {
                    if (!string.IsNullOrEmpty(source))
                    {
                        redirectUrl += (redirectUrl.IndexOf('?') > 0) ? '&' : '?';
                        redirectUrl += "Source=" + HttpUtility.UrlEncode(source);
                    }
                    SetInfo(string.Format("Change PIN succeeded, click <a href=\"{0}\">here</a> to continue", HttpUtility.HtmlAttributeEncode(redirectUrl)));
                }
                else if (!string.IsNullOrEmpty(source))
                {
                    SetInfo(string.Format("Change PIN succeeded, click <a href=\"{0}\">here</a> to continue", HttpUtility.HtmlAttributeEncode(LinkTarget(source))));
                }
                else
                {
                    SetInfo("Change PIN succeeded");
                }
            }
            else
            {
                // Without a SharePoint session, the link always goes to the logon page, with
                // Source appended when one is known.
                redirectUrl = settings.LogonUrl;
                if (!string.IsNullOrEmpty(source))
                {
                    redirectUrl += (redirectUrl.IndexOf('?') > 0) ? '&' : '?';
                    redirectUrl += "Source=" + HttpUtility.UrlEncode(source);
                }
                SetInfo(string.Format("Change PIN succeeded, click <a href=\"{0}\">here</a> to log on", HttpUtility.HtmlAttributeEncode(redirectUrl)));
            }
        }
    }
}
