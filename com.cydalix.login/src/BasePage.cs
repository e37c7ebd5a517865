/*
 * Serves as the base for the login pages. The constructor loads settings, display text and a
 * logger once per page instance and subscribes to Load. On every request, postbacks included,
 * BasePageLoad first writes a JSON settings object into the page head and then calls the
 * subclass's PageLoad. Only subclasses that return true from IsLogon pass the configured Swivel
 * options to client script; every other page gets the strictest values.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using com.cydalix.client;


namespace com.cydalix.login
{

    public abstract class BasePage : System.Web.UI.Page
    {
        protected SwivelSettings settings;
        protected TextSettings text;
        protected Logger logger;

        protected abstract void PageLoad(object sender, EventArgs e);

        protected BasePage()
        {
            settings = SwivelSettings.SettingsFromConfiguration;
            text = new TextSettings();
            logger = new Logger(settings.LoggingLevel);
            // Hooking Load in the constructor means the script is always inserted before any
            // subclass PageLoad code runs.
            Load += new System.EventHandler(BasePageLoad);
        }

        private void BasePageLoad(object sender, EventArgs e)
        {
            InsertJavaScriptSettings();
            PageLoad(sender, e);
        }


        /// <summary>
        /// Defaults to false, which makes the emitted script carry RequiresSwivel true and
        /// AllowNonSwivelUsers false whatever the configuration says.
        /// </summary>
        protected virtual bool IsLogon
        {
            get
            {
                return false;
            }
        }

        private struct WebSettings
        {
            public bool AllowNonSwivelUsers;
            public bool RedirectUnknownUsers;
            public bool RequiresSwivel;
            public string RedirectUrl;
        }

        private void InsertJavaScriptSettings()
        {
            var src = new HtmlGenericControl("script");
            src.Attributes.Add("type", "text/javascript");
            var jsSettings = new WebSettings();
            if (IsLogon)
            {
                jsSettings.AllowNonSwivelUsers = settings.AllowNonSwivelUsers;
                // RequiresSwivel is a nullable bool, and a null value counts as required.
                jsSettings.RequiresSwivel = settings.RequiresSwivel ?? true;
            }
            else
            {
                jsSettings.AllowNonSwivelUsers = false;
                jsSettings.RequiresSwivel = true;
            }
            jsSettings.RedirectUrl = settings.UnknownRedirectUrl;
            // Redirecting is switched on exactly when a redirect URL is configured, so a null or
            // empty URL gives false.
            jsSettings.RedirectUnknownUsers = !string.IsNullOrEmpty(settings.UnknownRedirectUrl);
            var script = new StringBuilder("var settings = ");
            script.Append(new JavaScriptSerializer().Serialize(jsSettings));
            script.Append(";");
            src.InnerHtml = script.ToString();
            // Index 1 places the script after the head's first child control. The head must be a
            // server control that already holds at least one child, or AddAt throws. The emitted
            // text reads like: var settings = {"AllowNonSwivelUsers":false,...};
            Header.Controls.AddAt(1, src);
        }
    }
}
