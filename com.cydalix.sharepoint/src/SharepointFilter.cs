using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Security.Principal;
using com.cydalix.client;
using System.Collections.Generic;

namespace com.cydalix.sharepoint
{
	class SharepointFilter : IHttpModule
	{
		const string COOKIE_NAME = "PINSAFE";
		const string CP_COOKIE_NAME = "PINSAFECP";
		public const string CPWD_COOKIE_NAME = "CHANGEPWD";
		const string FEDAUTH_COOKIE_NAME = "FedAuth";

		SwivelSettings settings;

		#region IHttpModule Members

		public void Init(HttpApplication context)
		{
			//get the settings from the web.config
			settings = SwivelSettings.SettingsFromConfiguration;
			//register to be told when a request comes in
			context.BeginRequest += BeginRequest;
			Logger.LogInfo("Swivel filter initialised");
		}

		Logger Logger {
			get {
				return settings.Logger;
			}
		}

		void BeginRequest(Object sender, EventArgs e)
		{
			if (!settings.FilterEnabled) {
				return;
			}
			// Optimization - just do a few lookups once per request and pass these into the functions as parameters.
			HttpContext context = (sender as HttpApplication).Context;
			HttpRequest request = context.Request;
			string logonPage = settings.LogonUrl;
			string requestPage = request.Path;
			if (!CheckAuthenticationRequired(requestPage)) {
				Logger.LogTrace ("Swivel authentication not required for \"" + requestPage + "\"");
				return;
			}
			Logger.LogTrace ("Checking requested URL \"" + requestPage + "\"");
			HttpCookie cookie = request.Cookies[COOKIE_NAME];
			bool isAuthenticated = false;
			bool isPasswordChangeRequired = false;
			SwivelClient client = new SwivelClient (settings);
			// The PINSAFE cookie will still be there if it expires, so we check to make sure that it has a value
			string cpwdCookieValue = request.Cookies[CPWD_COOKIE_NAME]?.Value;
			if (!string.IsNullOrEmpty(cpwdCookieValue)) {
				isPasswordChangeRequired = true;
			}
			if (cookie != null)
			{
				// RequiresSwivel will have a null value if it hasn't been explicitly set.
				// In this case, we default to requiring Swivel authentication.
				bool requireSwivelAuth = settings.RequiresSwivel != false;
				isAuthenticated = requireSwivelAuth ?
					client.TwoFactorCookieValid (cookie.Value) :
					client.SingleFactorCookieValid (cookie.Value);
				// There was a problem with PINsafe cookies being persisted in browsers even after 
				// the session has finished. To mitigate this we need to check that the FedAuth cookie
				// which is used for authentication is still present.
				// If not (and the PINsafe cookie is valid) we expire it so that the browser deletes it.
				if (isAuthenticated && request.Cookies[FEDAUTH_COOKIE_NAME] == null) {
					// When a password change is pending the cookie is left as is, because the
					// change-password flow takes over.
					if (isPasswordChangeRequired) {
						isAuthenticated = false;
					} else {
						// If it's not there then we need to expire the cookie
						cookie.Expires = new DateTime (1970, 1, 1);
						context.Response.Cookies.Remove (COOKIE_NAME);
						context.Response.Cookies.Add (cookie);
						isAuthenticated = false;
					}
				}
			}
			if (!isAuthenticated)
			{
				StringBuilder redirectUrl = new StringBuilder();
				if (isPasswordChangeRequired) {
					redirectUrl.Append (settings.ChangePasswordUrl);
					Logger.LogTrace ("Redirect to change password page");
				} else {
					// Check if the PINSAFECP cookie is valid
					HttpCookie cpCookie = request.Cookies[CP_COOKIE_NAME];
					bool isPinChangeRequired = false;
					if (cpCookie != null) {
						isPinChangeRequired = client.CPCookieValid(cpCookie.Value);
						// Check for stale cookies - see comments about checking for valid FedAuth cookie above
						if (isPinChangeRequired && request.Cookies[FEDAUTH_COOKIE_NAME] == null) {
							isPinChangeRequired = false;
						}
					}

					redirectUrl.Append (isPinChangeRequired ? settings.ChangePinUrl : logonPage);
					Logger.LogTrace (isPinChangeRequired ? "Redirect to change PIN page" : "No valid cookie - redirect to logon page");
				}
				// The original path goes back as Source so the sign-in page can return the user
				// there.
				redirectUrl.Append("?Source=");
				redirectUrl.Append(HttpUtility.UrlEncode(requestPage));
				redirectUrl.Append("&mobile=0");
				//Add any extra parameters to the logon page request
				foreach (string param in request.QueryString) {
					redirectUrl.Append("&");
					redirectUrl.Append(param);
					redirectUrl.Append("=");
					redirectUrl.Append(HttpUtility.UrlEncode(request.QueryString[param]));
				}
				// Redirect ends the request here, so later modules and the page do not run.
				context.Response.Redirect(redirectUrl.ToString());
			}
			else
			{
				// Reached only when isAuthenticated is true, which requires the sign-in cookie to
				// be present, so cookie is not null.
				string updatedCookie = client.UpdateCookie (cookie.Value, CookieType.Swivel);
				if (updatedCookie != null) {
					// The new cookie takes the sign-in page's domain and uses path "/" so it
					// replaces the one the browser holds.
					string domain = settings.AuthenticationDomain;
					cookie = new HttpCookie (COOKIE_NAME, updatedCookie);
					cookie.Path = "/";
					if (!string.IsNullOrEmpty (domain)) {
						cookie.Domain = domain;
					}
					context.Response.Cookies.Add (cookie);
				}
				Logger.LogTrace ("User already authenticated to Swivel");
			}
		}

		public void Dispose()
		{
		}

		#endregion

		private bool CheckAuthenticationRequired(string requestUrl)
		{
			//convert the url to lower here to avoid repeating the call many times
			requestUrl = requestUrl.ToLower();
			//remove all urls that don't require authentication
			if (settings.ExcludedPaths.Any ((path) => {
				// CheckPath returns false on a match, so a true result here means some excluded
				// path matched.
				return CheckPath (requestUrl, path) == false;
			})) {
				return false;
			}
			if (CheckPath (requestUrl, settings.LogonUrl) == false) {
				return false;
			}
			if (CheckPath (requestUrl, settings.ChangePinUrl) == false) {
				return false;
			}
			if (CheckPath (requestUrl, settings.ChangePasswordUrl) == false) {
				return false;
			}
			// The auth URL is checked last; its result decides the request only if none of the
			// other paths matched.
			return CheckPath (requestUrl, settings.AuthUrl);
		}

		// this needs to handle urls like "http://localhost/something/swivellogon.aspx?r=5" agains paths like
		// "/Swivel/swivellogon.aspx" and still not find a match
		private static bool CheckPath (string requestUrl, string path) {
			string current = path.ToLower ();
			if (current.StartsWith ("./")) {
				// need to compare the urls differently, as we only care about the last part of the url
				string[] requestUrlParts = requestUrl.Split ('/');
				string[] pathParts = current.Split ('/');
				// Walks both split paths from the end, e.g. "/a/b/logon.aspx" against
				// "./b/logon.aspx" compares "logon.aspx", then "b", then reaches index 0 ("."),
				// which counts as a match.
				for (int i = requestUrlParts.Length - 1, j = pathParts.Length - 1; i >= 0 && j >= 0; i--, j--) {
					// if we reach the start of the current path without a mismatch, then it's a match to stop processing
					if (j == 0) {
						// Every trailing segment of the configured path matched before reaching
						// its leading ".", so this request is exempt.
						return false;
					}

					// if the path doesn't match at this point, we still might have more parts to check, so keep going
					if (requestUrlParts [i].Equals (pathParts [j])) {
						continue;
					}

					break;
				}
			} else if (requestUrl.StartsWith (current)) {
				// normal url matching
				return false;
			}
			return true;
		}
	}
}
