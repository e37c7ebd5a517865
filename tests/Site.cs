using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using com.cydalix.client;
using com.cydalix.config;

namespace com.cydalix.tests
{
    /// <summary>
    /// The stand-in SharePoint site that stubs/start.sh serves on 127.0.0.1:8090 from out/site.
    /// </summary>
    internal static class Site
    {
        public static readonly string Folder = Path.Combine(Ui.OutFolder, "site");
        public static readonly string WebConfig = Path.Combine(Folder, "web.config");

        public class Reply
        {
            public int Status;
            public string Location;
            public string Body;
            public Cookie[] Cookies;

            public Cookie Cookie(string name)
            {
                return Cookies.FirstOrDefault(cookie => cookie.Name == name);
            }
        }

        /// <summary>
        /// Adds the site as the configuration tool does, with settings for the stand-ins, then
        /// restarts the site host as the tool offers to.
        /// </summary>
        public static void Register(bool requiresSwivel, Action<SwivelSettings> configure = null)
        {
            Ui.ClearStorage();
            var settings = SwivelSettings.SettingsFromStorage;
            settings.Server = "127.0.0.1";
            settings.Secret = "secret";
            settings.ShowTURing = false;
            configure?.Invoke(settings);
            settings.WriteSettingsToStorage();
            var sharePoint = new SharePointSettings();
            sharePoint.ConnectionString = "LDAP://127.0.0.1:3890/dc=example,dc=com";
            sharePoint.UsernameAttr = "uid";
            sharePoint.AddLocation(Folder, requiresSwivel);
            sharePoint.WriteToStorage();
            Ui.Drive(() => ConfigUtil.UpdateLocation(Folder, sharePoint, settings, requiresSwivel));
            Restart();
        }

        public static void Restart()
        {
            Process.Start("iisreset").WaitForExit();
        }

        /// <summary>
        /// A client holding the site's cookie secret.
        /// </summary>
        public static SwivelClient Client()
        {
            return new SwivelClient(SwivelSettings.SettingsFromLocation(WebConfig));
        }

        public static Reply Get(string path, params string[] cookies)
        {
            return Send(path, null, cookies);
        }

        /// <summary>
        /// Fills in a page's form as a browser does: gets the page, then posts its hidden fields
        /// with the given ones.
        /// </summary>
        public static Reply Post(string path, string fields, params string[] cookies)
        {
            return Submit(path, Get(path, cookies).Body, fields, cookies);
        }

        /// <summary>
        /// Posts the form of a page already shown, with the given fields.
        /// </summary>
        public static Reply Submit(string path, string page, string fields, params string[] cookies)
        {
            var form = new StringBuilder(fields);
            foreach (Match input in Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                var name = Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                var value = Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value;
                form.Append("&").Append(name).Append("=").Append(HttpUtility.UrlEncode(HttpUtility.HtmlDecode(value)));
            }
            return Send(path, form.ToString(), cookies);
        }

        /// <summary>
        /// Sends a request without following redirects; a form body makes it a POST.
        /// </summary>
        public static Reply Send(string path, string form, params string[] cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8090" + path);
            request.AllowAutoRedirect = false;
            request.CookieContainer = new CookieContainer();
            foreach (var cookie in cookies)
            {
                var parts = cookie.Split(new[] { '=' }, 2);
                request.CookieContainer.Add(new Cookie(parts[0], parts[1], "/", "127.0.0.1"));
            }
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(form);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return new Reply
                {
                    Status = (int)response.StatusCode,
                    Location = response.Headers[HttpResponseHeader.Location],
                    Body = reader.ReadToEnd(),
                    Cookies = response.Cookies.Cast<Cookie>().ToArray()
                };
            }
        }
    }
}
