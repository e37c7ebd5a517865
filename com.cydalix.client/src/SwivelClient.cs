/*
 * Talks to a remote authentication server over HTTP or HTTPS and issues locally signed login
 * cookies for a web front end. Each server operation writes a small XML request with XmlTextWriter
 * and stores it in Request. The request then goes through DoRequest, or SendAdminRequest for the
 * admin servlet, to SendRequest, which POSTs it and stores the reply in Response. DoRequest parses
 * the reply into the shared Error, Warnings and responseDoc state, which later reads such as
 * StartSession depend on. Cookies are built and checked without the server, as a truncated
 * HMAC-SHA256 followed by expiry, username and type. Form images come from other servlets and need
 * a session id, so StartSession must run first, or GetImage runs it itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;
using System.Net.Security;

namespace com.cydalix.client
{
	/// <summary>
	/// Clients of the PINsafe system can use instances of this class to communicate
	/// with the PINsafe server.
	/// </summary>
	public class SwivelClient
	{
		/// <summary>
		/// Servlet path segment that GetAddress appends for every agent request built by the public
		/// login, PIN and session methods.
		/// </summary>
		private const string AGENT_XML = "AgentXML";

		/// <summary>
		/// Element names of the agent request and response vocabulary; DoRequest looks for Result,
		/// Warning and Error, and StartSession reads SessionID.
		/// </summary>
		private const string SAS_REQUEST = "SASRequest";
		private const string ACTION = "Action";
		private const string USERNAME = "Username";
		private const string SECRET = "Secret";
		private const string SESSION_ID = "SessionID";
		private const string PASSWORD = "Password";
		private const string OTC = "OTC";
		private const string NEW_PASSWORD = "NewPassword";
		private const string NEW_OTC = "NewOTC";
		private const string RESET_CODE = "ResetCode";
		/// <summary>
		/// Exact Result text that DoRequest treats as success; the comparison is ordinal and
		/// case-sensitive through string.Equals.
		/// </summary>
		private const string PASS = "PASS";
		private const string WARNING = "Warning";
		private const string ERROR = "Error";
		private const string RESULT = "Result";
		
		/// <summary>
		/// Names used only by SendCustomMessage, which sends a HelpdeskRequest to the admin servlet
		/// with secret and version attributes.
		/// </summary>
		private const string ADMIN_XML = "AdminXML";
		private const string HELPDESK_REQUEST = "HelpdeskRequest";
		private const string SECRET_ATTR = "secret";
		private const string VERSION_ATTR = "version";
		/// <summary>
		/// Sent unchanged as the version attribute on admin requests.
		/// </summary>
		private const string ADMIN_VERSION = "3.96";
		private const string ADMIN_MESSAGE = "Message";
		private const string ADMIN_USER = "User";
		private const string NAME_ATTR = "name";
		private const string ADMIN_ALERT = "Alert";
		private const string TEXT_ATTR = "text";
		private const string REPOS_ATTR = "repository";
		
		/// <summary>
		/// Values written into the Action element; each public operation sends exactly one of them.
		/// </summary>
		private const string ACTION_PING="ping";
		private const string ACTION_EXISTS="exists";
		private const string ACTION_SESSION_START="sessionstart";
		private const string ACTION_LOGIN="login";
		private const string ACTION_CHANGE_PIN="changepin";
		private const string ACTION_RESET_CODE="resetcode";
		private const string ACTION_RESET="reset";

		private readonly SwivelSettings settings;
		private readonly TextSettings text;
	    /// <summary>
	    /// Parsed form of the last agent response, replaced by every DoRequest call; StartSession
	    /// reads SessionID from it right after DoRequest returns true.
	    /// </summary>
	    private XmlDocument responseDoc;

		/// <summary>
		/// Messages are written through the settings' logger; UserExists is the only caller shown
		/// here.
		/// </summary>
		private Logger Logger { get { return settings.Logger; } }

        /// <summary>
        /// Creates a new instance of the SwivelClient class using a Swivel server and account
        /// specified in configuration settings.
        /// </summary>
        public SwivelClient() : this(SwivelSettings.SettingsFromConfiguration)
		{
		}

		/// <summary>
		/// Creates and returns a new instance of the SwivelClient class using a Swivel server and
		/// account specified in a SwivelSettings instance passed to it.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public SwivelClient(SwivelSettings settings) : this(settings, null)
		{
		}

		/// <summary>
		/// Creates a new instance of the SwivelClient class using the specified settings and text.
		/// </summary>
		/// <param name="settings">Settings for the Swivel server and account to use.</param>
		/// <param name="text">The text to use for messages. If this is null then default text is used.</param>
		public SwivelClient(SwivelSettings settings, TextSettings text)
		{
			// Every connection property below reads through settings, so a null settings object
			// fails on the first property access, not here.
			this.settings = settings;
			// May be null; ErrorMessage then returns Error untranslated.
			this.text = text;
		}

		private bool Ssl => settings.Ssl;
		private string Server => settings.Server;
		private int Port => settings.Port;
		private string Context => settings.Context;
		private string Secret => settings.Secret;
		private bool AcceptSelfSigned => settings.AcceptSelfSigned;
		private bool EnableTls1 => settings.EnableTls1;
		private bool EnableTls11 => settings.EnableTls11;
		private string CookieSecret => settings.CookieSecret;
		private bool AllowNonSwivelUsers => settings.AllowNonSwivelUsers;
		/// <summary>
		/// Both addresses are rebuilt on every access, so changes made to settings after
		/// construction are picked up by the next request.
		/// </summary>
		private string AgentXmlAddress => GetAddress(AGENT_XML);
		private string AdminXmlAddress => GetAddress(ADMIN_XML);

		private string GetAddress(string servlet)
		{
			var sb = new StringBuilder();
			sb.AppendFormat("{0}://{1}:{2}/{3}/{4}", Protocol, Server, Port, Context, servlet);
			return sb.ToString();
		}

		/// <summary>
		/// Ssl only selects the scheme; the port always comes from settings and is never defaulted
		/// from the scheme.
		/// </summary>
		private string Protocol => Ssl ? "https" : "http";
		private string ImageAddress => GetServletAddress("SCImage");

		/// <summary>
		/// Gets the URL of a PINsafe servlet for use with the AuthControl.
		/// </summary>
		/// <param name="servlet">The servlet.</param>
		/// <returns>The URL of the servlet, including the URL of the PINsafe server running the servlet.</returns>
		private string GetServletAddress(string servlet)
		{
			// Uses the same format as GetAddress, so image, message and XML servlets all live
			// under the same Context.
			var sb = new StringBuilder();
			sb.AppendFormat("{0}://{1}:{2}/{3}/{4}", Protocol, Server, Port, Context, servlet);
			return sb.ToString();
		}

		private string MessageAddress => GetServletAddress("DCMessage");

		/// <summary>
		/// Gets or sets the last error message returned by the PINsafe server.
		/// </summary>
		/// <value>The error message.</value>
		private string Error { get; set; }

		/// <summary>
		/// Returns the last error message returned by the PINsafe server. This will be translated if text has been defined.
		/// </summary>
		/// <value>The error message.</value>
		public string ErrorMessage
		{
			get
			{
				// Error can still be null here, for example before any request or after Login
				// clears it; the raw null is then returned when no text is set.
				return text != null ? text.GetText(Error) : Error;
			}
		}

		/// <summary>
		/// Gets warning messages returned from the most recent request to the PINsafe server.
		/// </summary>
		/// <value>Array of warning messages or an empty array if there are no warnings.</value>
		public string[] Warnings { get; private set; }

		/// <summary>
		/// Gets the XML request to the PINsafe server.
		/// </summary>
		/// <value>The request.</value>
		public string Request { get; private set; }

		/// <summary>
		/// Gets the XML response returned by the PINsafe server.
		/// </summary>
		/// <value>The response.</value>
		public string Response { get; private set; }

		/// <summary>
		/// Checks the PINsafe server is installed at the server and context specified and that it uses
		/// the specified protocol and port.
		/// </summary>
		/// <returns>True if a PINsafe server is found at the location specified</returns>
		public bool Ping()
		{
			// Any failure, including an unreachable server or an unparsable reply, yields false;
			// unlike the other operations, Error is not updated.
			try
			{
				var requestWriter = new StringWriter();
				var xmlRequestWriter = new XmlTextWriter(requestWriter);
				xmlRequestWriter.WriteStartDocument();
				xmlRequestWriter.WriteStartElement(SAS_REQUEST);
                xmlRequestWriter.WriteElementString(ACTION, ACTION_PING);
				xmlRequestWriter.WriteEndElement(); // SASrequest
				xmlRequestWriter.Close();
				Request = requestWriter.ToString();
				// True only when the reply carries a single Result element equal to PASS.
				return DoRequest();
			} 
			catch
			{
				return false;
			}			
		}

		/// <summary>
		/// Checks the user with the specified username is known to the Swivel server.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <returns>True if the user is known to Swivel, or if the server could not be asked, so that
		/// the user still has to pass a Swivel login.</returns>
		public bool UserExists(string username)
		{
			// Failures here return true, so Login goes ahead with a normal login attempt whenever
			// the existence check itself throws.
			try
			{
				var requestWriter = new StringWriter();
				var xmlRequestWriter = new XmlTextWriter(requestWriter);
				xmlRequestWriter.WriteStartDocument();
				xmlRequestWriter.WriteStartElement(SAS_REQUEST);
                xmlRequestWriter.WriteElementString(ACTION, ACTION_EXISTS);
				// Usernames sent to the server go through AdjustUsername, which may strip a domain
				// prefix or suffix depending on settings.
				xmlRequestWriter.WriteElementString(USERNAME, AdjustUsername(username));
				xmlRequestWriter.WriteElementString(SECRET, Secret);
				xmlRequestWriter.WriteEndElement(); // SASrequest
				xmlRequestWriter.Close();
				Request = requestWriter.ToString();
		        return DoRequest();
			}
			catch (Exception ex)
			{
				Logger.LogWarning("Error checking user: " + ex.Message);
				Error = ex.Message;
				// The exception text is kept in Error, and Login keeps it too, because Login only
				// fills in its own message when Error is empty.
				return true;
			}
		}

		/// <summary>
		/// Request a session from the Swivel server for a specific user. Must be called before each access attempt.
		/// </summary>
		/// <param name="username">The username to start the session for.</param>
		/// <returns>The ID of the session with the server.</returns>
		public string StartSession(string username)
		{
			// An empty string signals failure in every path, whether the server refused, gave no
			// SessionID element, or an exception occurred.
			string sessionId;
			try
			{
				var requestWriter = new StringWriter();
				var xmlRequestWriter = new XmlTextWriter(requestWriter);
				xmlRequestWriter.WriteStartDocument();
				xmlRequestWriter.WriteStartElement(SAS_REQUEST);
                xmlRequestWriter.WriteElementString(ACTION, ACTION_SESSION_START);
				xmlRequestWriter.WriteElementString(USERNAME, AdjustUsername(username));
				xmlRequestWriter.WriteElementString(SECRET, Secret);
				xmlRequestWriter.WriteEndElement(); // SASrequest
				xmlRequestWriter.Close();
				Request = requestWriter.ToString();
				if (DoRequest())
				{
					var nodes = responseDoc.GetElementsByTagName(SESSION_ID);
					// Only the first SessionID element is used; a PASS reply without one still
					// yields an empty id.
					sessionId = nodes.Count > 0 ? nodes[0].InnerText : "";
				}
				else
				{
					sessionId = "";
				}
			} 
			catch (Exception ex)
			{
				Error = ex.Message;
				sessionId = "";
			}
			return sessionId;
		}

		/// <summary>
		/// Log in to the Swivel service. This should be called after the user has entered their username, 
		/// passnumber and OTC.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="password">The passnumber.</param>
		/// <param name="otc">The OTC.</param>
		/// <param name="expiryTime">The time after which a Swivel login cookie will expire.</param>
		/// <returns>A cookie containing a verification of the login result, or null if the login failed.</returns>
		public string Login(string username, string password, string otc, DateTime expiryTime)
		{
			bool result;
			// Cleared first so the check below can tell whether this call produced a server or
			// exception message.
			Error = null;
			try
			{
				var found = true;
				
				// When the setting is on, a user the server reports as unknown skips the login
				// request and takes the else branch below.
				if (AllowNonSwivelUsers) {
					// This call sends its own request, overwriting Request, Response and possibly
					// Error before the login request is built.
					found = UserExists (username);
				}
				
				if (found) {
					var requestWriter = new StringWriter ();
					var xmlRequestWriter = new XmlTextWriter (requestWriter);
					xmlRequestWriter.WriteStartDocument ();
					xmlRequestWriter.WriteStartElement (SAS_REQUEST);
					xmlRequestWriter.WriteElementString (ACTION, ACTION_LOGIN);
					xmlRequestWriter.WriteElementString (USERNAME, AdjustUsername (username));
					xmlRequestWriter.WriteElementString (PASSWORD, password);
					xmlRequestWriter.WriteElementString (OTC, otc);
					xmlRequestWriter.WriteElementString (SECRET, Secret);
					xmlRequestWriter.WriteEndElement (); // SASrequest
					xmlRequestWriter.Close ();
					Request = requestWriter.ToString ();
					result = DoRequest ();
					
					// Error is filled with a status text even on success, so ErrorMessage after a
					// good login holds the success message.
					if (String.IsNullOrEmpty (Error))
						Error = result ? "Swivel login successful for " + username : "Swivel login failed for " + username;

				} else {
					// In this branch result is true, so a Swivel-type cookie is issued without any
					// password or OTC check by the server.
					Error = "User " + username + " not known to Swivel";
					result = true;
				}
			} 
			catch (Exception ex)
			{
				Error = ex.Message;
				result = false;
			}
		    // The cookie carries the username exactly as passed in, not the AdjustUsername form
		    // sent to the server.
		    return result ? GetCookie(username, CookieType.Swivel, expiryTime) : null;
		}

		/// <summary>
		/// Produces hash(32 hex chars) + expiry(10 digits) + username + ":" + type; for username
		/// user1, type Swivel and seconds 12345 the tail is 0000012345user1:Swivel and the whole
		/// cookie is 54 characters.
		/// </summary>
		private string GetCookie (string username, CookieType cookieType, DateTime expiryTime)
		{
			var unixEpoc = new DateTime(1970, 1, 1);
			// The difference is taken from a plain epoch value regardless of the DateTime kind of
			// expiryTime, and IsCookieValid compares against DateTime.Now in the same way, so both
			// sides use local clock values.
			var expTimeSpan = expiryTime.Subtract (unixEpoc);
			// The fixed offsets 32 and 42 used when reading cookies hold only while the seconds
			// value fits in ten digits; D10 pads smaller values with leading zeros.
			var expiryTimeVal = ((long)expTimeSpan.TotalSeconds).ToString ("D10");
			var timeAndUser = expiryTimeVal + username + ":" + cookieType;
			// The MAC covers expiry, username and type, so changing any of them in a cookie makes
			// IsCookieValid reject it.
			var hash = GetHashValue (timeAndUser);
			// hash + expiry time (seconds from 1 Jan 1970) + username + cookie type
			return hash + timeAndUser;
		}

		/// <summary>
		/// Gets a cookie to return from a verified single factor login.
		/// </summary>
		/// <param name="username">Username of the user logging in.</param>
		/// <param name="expiryTime">The time after which the cookie will expire.</param>
		/// <returns>A cookie containing a verification of the login credentials.</returns>
		public string GetSingleFactorCookie(string username, DateTime expiryTime)
		{
		    return GetCookie(username, CookieType.Single, expiryTime);
		}

		/// <summary>
		/// Gets a cookie to return from a verified dual factor login.
		/// </summary>
		/// <param name="username">Username of the user logging in.</param>
		/// <param name="expiryTime">The time after which the cookie will expire.</param>
		/// <returns>A cookie containing a verification of the login credentials.</returns>
		public string GetSwivelCookie(string username, DateTime expiryTime)
        {
		    return GetCookie(username, CookieType.Swivel, expiryTime);
        }

		/// <summary>
		/// Gets a cookie to return from a successful change pin operation.
		/// </summary>
		/// <param name="username">Username of the user logging in.</param>
		/// <param name="expiryTime">The time after which the cookie will expire.</param>
		/// <returns>A cookie containing a verification of the change pin operation.</returns>
		public string GetChangePINCookie(string username, DateTime expiryTime)
        {
		    return GetCookie(username, CookieType.ChangePIN, expiryTime);
        }

		/// <summary>
		/// Create an updated cookie to extend expiry time. This should be called after each page access
		/// to keep the user logged in.
		/// </summary>
		/// <param name="oldCookie">The cookie that was returned when the user logged in.</param>
		/// <param name="type">The cookie type.</param>
		/// <returns>An updated cookie or null if the cookie wasn't valid.</returns>
		public string UpdateCookie(string oldCookie, CookieType type)
		{
			// Null is returned both for an invalid cookie and for a valid one that does not yet
			// need renewing, so callers should keep the old cookie when null comes back from a
			// cookie they already accepted.
			if (IsCookieValid(oldCookie, type)) {
				// Characters 32 to 41 are the expiry seconds written by GetCookie; IsCookieValid
				// has already ensured they parse.
				var oldExpiryTimeVal = oldCookie.Substring (32, 10);
				var unixEpoc = new DateTime (1970, 1, 1);
				var expiryTime = unixEpoc.AddSeconds (Int64.Parse (oldExpiryTimeVal));
				var timeToExpiry = expiryTime - DateTime.Now;
				// Only update the cookie the first page access after it was issued to save on unnecessary updates.
				if (timeToExpiry.TotalSeconds < (settings.IdleTimeSecs - 10)) {
					var username = GetUsernameFromCookie (oldCookie);
					// The renewed cookie keeps the old username and the given type but gets a full
					// idle period from now.
					var newExpiryTime = DateTime.Now.AddSeconds (settings.IdleTimeSecs);
					return GetCookie (username, type, newExpiryTime);
				}
			}
			return null;
		}

		private string GetHashValue(string timeAndUser)
		{
			byte[] hashBytes;
			// The cookie key is independent of the server Secret; any change to CookieSecret
			// invalidates all cookies already issued.
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(CookieSecret ?? "")))
			{
				hashBytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(timeAndUser));
			}
			var hashString = new StringBuilder();
			// The cookie layout holds 32 hex characters, so the first 16 bytes of the MAC are used.
			for (var i = 0; i < 16; i++)
			{
				// Uppercase X2 matters because IsCookieValid compares the hash ordinally, so a
				// lowercase hash would never match.
				hashString.Append(hashBytes[i].ToString("X2"));
			}
			return hashString.ToString();
		}

		/// <summary>
		/// Verifies whether a cookie saying a change pin operation has occurred is valid.
		/// </summary>
		/// <param name="cookieData">The cookie to be verified.</param>
		/// <returns>True if the cookie is verified and hasn't expired.</returns>
		public bool CPCookieValid(string cookieData)
		{
			return IsCookieValid(cookieData, CookieType.ChangePIN);
		}

		/// <summary>
		/// Verifies whether a cookie saying a login has occurred is valid.
		/// </summary>
		/// <param name="cookieData">The cookie to be verified.</param>
		/// <returns>True if the cookie is verified and hasn't expired.</returns>
		public bool TwoFactorCookieValid(string cookieData)
		{
			return IsCookieValid(cookieData, CookieType.Swivel);
		}

		/// <summary>
		/// Verifies whether a cookie saying a one factor login has occurred is valid.
		/// </summary>
		/// <param name="cookieData">The cookie to be verified.</param>
		/// <returns>True if the cookie is verified and hasn't expired.</returns>
		public bool SingleFactorCookieValid(string cookieData)
		{
			return IsCookieValid(cookieData, CookieType.Single);
		}

		/// <summary>
		/// Gets the username of the user who has logged in from a cookie saying whether they have logged in.
		/// </summary>
		/// <param name="cookieData">The cookie containing the username.</param>
		/// <returns>The username or null if the cookie isn't valid.</returns>
		public string GetCookieUsername(string cookieData)
		{
			return !IsCookieValid(cookieData, CookieType.Swivel) ? null : GetUsernameFromCookie(cookieData);
		}

		/// <summary>
		/// Gets the username of the user from a change pin cookie.
		/// </summary>
		/// <param name="cookieData">The cookie containing the username.</param>
		/// <returns>The username or null if the cookie isn't valid.</returns>
		public string GetCPCookieUsername(string cookieData)
		{
			return !IsCookieValid(cookieData, CookieType.ChangePIN) ? null : GetUsernameFromCookie(cookieData);
		}

		private string GetUsernameFromCookie(string cookieData)
		{
			// A cookie must have something after the 42-character hash and expiry header to
			// contain a username.
			if ((cookieData == null) || cookieData.Length <= 42)
				return null;
			var timeAndUser = cookieData.Substring(42);
			var colonPos = timeAndUser.IndexOf(':');
			// Text before the first colon is the username; a leading colon or no colon gives an
			// empty string rather than null.
			return colonPos > 0 ? timeAndUser.Substring(0, colonPos) : "";
		}

        private bool IsCookieValid(string cookieData, CookieType type)
	    {
	        string timeAndUser;
	        // Checks run cheapest first: length, expiry digits, expiry time, then the MAC, then
	        // the type.
	        if (cookieData==null || cookieData.Length <= 42)
				return false;
			var expiryTimeVal = cookieData.Substring(32, 10);
			long expiryTimeSecs;
			if (!Int64.TryParse (expiryTimeVal, out expiryTimeSecs))
				return false;
			var unixEpoc = new DateTime (1970, 1, 1);
			var expiryTime = unixEpoc.AddSeconds (expiryTimeSecs);
			// An expired cookie is rejected before the MAC is computed.
			if (expiryTime < DateTime.Now)
				return false;
			var inHash = cookieData.Substring(0, 32);
			timeAndUser = cookieData.Substring (42);
            // Recomputes the MAC over the same string GetCookie hashed, since expiry digits
            // followed by the remainder rebuilds timeAndUser exactly.
            var expectedHash = GetHashValue (expiryTimeVal + timeAndUser);
            if (String.CompareOrdinal(inHash, expectedHash) != 0)
				return false;
		    // The first colon splits username from type, so a username that itself contains a
		    // colon leaves part of the name in the type and the check below fails.
		    var colonPos = timeAndUser.IndexOf(':');
		    if (colonPos < 0)
			    return false;
		    var cookieType = timeAndUser.Substring(colonPos + 1);
		    // Type names come from CookieType.ToString and are matched ignoring case, so a Single
		    // cookie never passes as a Swivel or ChangePIN cookie.
		    return String.Compare (cookieType, type.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0;
	    }

		/// <summary>
		/// Changes the user's pin.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="newPassword">The new password.</param>
		/// <param name="otc">The otc.</param>
		/// <param name="newOtc">The new otc.</param>
		/// <returns>True if the change is successful.</returns>
		public bool ChangePin(string username, string password, string newPassword, string otc, string newOtc) {
			bool result;
			try
			{
				var requestWriter = new StringWriter();
				var xmlRequestWriter = new XmlTextWriter(requestWriter);
				xmlRequestWriter.WriteStartDocument();
				xmlRequestWriter.WriteStartElement(SAS_REQUEST);
				xmlRequestWriter.WriteElementString(ACTION, ACTION_CHANGE_PIN);
				xmlRequestWriter.WriteElementString(USERNAME, AdjustUsername(username));
				xmlRequestWriter.WriteElementString(PASSWORD, password);
				xmlRequestWriter.WriteElementString(NEW_PASSWORD, newPassword);
				xmlRequestWriter.WriteElementString(OTC, otc);
				xmlRequestWriter.WriteElementString(NEW_OTC, newOtc);
				xmlRequestWriter.WriteElementString(SECRET, Secret);
				xmlRequestWriter.WriteEndElement(); // SASrequest
				xmlRequestWriter.Close();
				Request = requestWriter.ToString();
				// Success depends only on the server's Result; any Warning elements on a PASS
				// reply land in Warnings.
				result = DoRequest();
			} 
			catch (Exception ex)
			{
				Error = ex.Message;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Requests a PIN reset code for a user.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <returns>True if the request is successful.</returns>
		public bool RequestResetCode(string username) {
			bool result;
			try
			{
				var requestWriter = new StringWriter();
				var xmlRequestWriter = new XmlTextWriter(requestWriter);
				xmlRequestWriter.WriteStartDocument();
				xmlRequestWriter.WriteStartElement(SAS_REQUEST);
				xmlRequestWriter.WriteElementString(ACTION, ACTION_RESET_CODE);
				xmlRequestWriter.WriteElementString(USERNAME, AdjustUsername(username));
				xmlRequestWriter.WriteElementString(SECRET, Secret);
				xmlRequestWriter.WriteEndElement(); // SASrequest
				xmlRequestWriter.Close();
				Request = requestWriter.ToString();
				// A true result means the server accepted the request; how the code reaches the
				// user is decided on the server side.
				result = DoRequest();
			} 
			catch (Exception ex)
			{
				Error = ex.Message;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Resets a PIN ready for a change pin operation.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="resetCode">A valid reset code.</param>
		/// <returns>True if the reset is successful.</returns>
		public bool ResetPIN(string username, string resetCode) {
			bool result;
			try
			{
				var requestWriter = new StringWriter();
				var xmlRequestWriter = new XmlTextWriter(requestWriter);
				xmlRequestWriter.WriteStartDocument();
				xmlRequestWriter.WriteStartElement(SAS_REQUEST);
				xmlRequestWriter.WriteElementString(ACTION, ACTION_RESET);
				xmlRequestWriter.WriteElementString(USERNAME, AdjustUsername(username));
				// The reset code is sent as given, without any trimming or checks here.
				xmlRequestWriter.WriteElementString(RESET_CODE, resetCode);
				xmlRequestWriter.WriteElementString(SECRET, Secret);
				xmlRequestWriter.WriteEndElement(); // SASrequest
				xmlRequestWriter.Close();
				Request = requestWriter.ToString();
				result = DoRequest();
			} 
			catch (Exception ex)
			{
				Error = ex.Message;
				result = false;
			}
			return result;
		}

        /// <summary>
        /// Sends a custom message to the client for display in the next session using GetMessage.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="message">The message.</param>
        /// <returns>True if the operation is successful.</returns>
        public bool SendCustomMessage(string username, string message)
        {
            bool result;
            try
            {
                var requestWriter = new StringWriter();
                var xmlRequestWriter = new XmlTextWriter(requestWriter);
                xmlRequestWriter.WriteStartDocument();
                xmlRequestWriter.WriteStartElement(HELPDESK_REQUEST);
                xmlRequestWriter.WriteAttributeString(SECRET_ATTR, Secret);
                xmlRequestWriter.WriteAttributeString(VERSION_ATTR, ADMIN_VERSION);
                xmlRequestWriter.WriteStartElement(ADMIN_MESSAGE);
                // The repository attribute is sent as a literal asterisk rather than a configured
                // repository name.
                xmlRequestWriter.WriteAttributeString(REPOS_ATTR, "*");
                xmlRequestWriter.WriteStartElement(ADMIN_USER);
                // Unlike the agent requests, the username here is sent without AdjustUsername.
                xmlRequestWriter.WriteAttributeString(NAME_ATTR, username);
                xmlRequestWriter.WriteStartElement(ADMIN_ALERT);
                xmlRequestWriter.WriteAttributeString(TEXT_ATTR, message);
                xmlRequestWriter.WriteEndElement(); // Alert
                xmlRequestWriter.WriteEndElement(); // User
                xmlRequestWriter.WriteEndElement(); // Message
                xmlRequestWriter.WriteEndElement(); // HelpdeskRequest
                xmlRequestWriter.Close();
                Request = requestWriter.ToString();
                // The admin reply is stored in Response but never parsed, so success here means
                // only that the POST completed without an exception.
                SendAdminRequest();
	            result = true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                result = false;
            }
            return result;
        }

		/// <summary>
		/// Used for low-level access to the Swivel server. Sends an XML request to the server and
		/// returns the response. This will throw an exception if a problem occurs connecting to
		/// the server.
		/// </summary>
		/// <param name="xml">An XML request.</param>
		/// <returns>An XML response from the server.</returns>
		public string SendRequestXml(string xml)
		{
			// Sends through the agent servlet and returns the raw reply without touching Error,
			// Warnings or responseDoc; connection failures propagate to the caller.
			Request = xml;
			SendAgentRequest();
			return Response;
		}

		private bool DoRequest ()
		{
			SendAgentRequest ();
			responseDoc = new XmlDocument ();
			// LoadXml throws on a malformed or empty reply, and that exception reaches the public
			// caller's catch block.
			responseDoc.LoadXml (Response);
			bool result;
			var nodes = responseDoc.GetElementsByTagName (RESULT);
			// Exactly one Result element equal to PASS counts as success; zero or several Result
			// elements count as failure.
			if (nodes.Count == 1 && nodes [0].InnerText.Equals (PASS)) {
				result = true;
				var warnings = responseDoc.GetElementsByTagName (WARNING);
				// Warnings is replaced only on success; after a failure it still holds the
				// previous call's warnings, or null if none succeeded yet.
				Warnings = new string[warnings.Count];
				for (var i = 0; i < warnings.Count; i++)
					Warnings [i] = warnings [i].InnerText;
			} else {
				result = false;
				var errors = responseDoc.GetElementsByTagName (ERROR);
				// Only the first Error element is kept, and if there is none Error keeps whatever
				// it held before.
				if (errors.Count > 0)
					Error = errors [0].InnerText;
			}
			return result;

		}

        private void SendAgentRequest()
        {
            SendRequest(AgentXmlAddress);
        }

        private void SendAdminRequest()
        {
            SendRequest(AdminXmlAddress);
        }

        private void SendRequest(string address)
        {
	        // Reset first so that after a failed connection Response is empty rather than the
	        // previous reply.
	        Response = "";
            // The whole XML is URL-encoded and posted as the raw body, with no form field name and
            // no content type set.
            var data = Encoding.UTF8.GetBytes(HttpUtility.UrlEncode(Request)??"");
			// This setting is process-wide and rewritten on every request; EnableTls1 wins over
			// EnableTls11, and with neither set only TLS 1.2 is allowed.
			ServicePointManager.SecurityProtocol = EnableTls1 ? SecurityProtocolType.Tls : EnableTls11 ? SecurityProtocolType.Tls11 : SecurityProtocolType.Tls12;
			var request = (HttpWebRequest) WebRequest.Create (address);
			// Self-signed certificates are accepted for this request only, not process-wide.
			if (AcceptSelfSigned)
			{
				request.ServerCertificateValidationCallback = DummyCertificateValidator;
			}
			request.Method = "POST";
			using (var stream = request.GetRequestStream ())
			{
				stream.Write (data, 0, data.Length);
			}
			// GetResponse throws a WebException for non-success HTTP statuses, so such replies
			// never reach Response here.
			using (var reader = new StreamReader (request.GetResponse ().GetResponseStream (), Encoding.UTF8))
			{
				Response = reader.ReadToEnd ();
			}
        }

        private bool DummyCertificateValidator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // SslPolicyErrors is a flags value, so this accepts only no errors or chain errors
            // alone; a name mismatch or missing certificate, alone or combined with chain errors,
            // is rejected.
            return sslPolicyErrors == SslPolicyErrors.None || sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors;
        }

        /// <summary>
        /// A new 1x1 white bitmap is built on every access, so each returned image belongs to the
        /// caller.
        /// </summary>
        private static System.Drawing.Image BlankImage
        {
            get
            {
                var image = new Bitmap(1, 1);
                image.SetPixel(0, 0, Color.White);
                return image;
            }
        }

        private System.Drawing.Image GetImage(string sessionId, string username, string baseAddress, out int status)
        {
	        // With no session id the method starts one for the user; with neither id nor username
	        // it returns a blank image and status 200 without contacting the server.
	        if (string.IsNullOrEmpty(sessionId))
	        {
		        if (!string.IsNullOrEmpty(username))
		        {
			        sessionId = StartSession(username);
		        }
		        else
		        {
			        status = 200;
			        return BlankImage;
		        }
	        }
	        if (string.IsNullOrEmpty(sessionId))
		        sessionId = "invalid";
	        var address = new StringBuilder(baseAddress);
	        address.Append("?sessionid=");
	        address.Append(sessionId);
	        address.Append("&random=");
	        var rand = new Random();
	        // A fresh random number makes each URL for the same session differ from the previous
	        // one.
	        address.Append(rand.Next().ToString());

	        // A WebException without a response, such as a connection failure, is not caught
	        // inside and propagates to the caller of GetImage.
	        var image = GetPinsafeResponse(address.ToString(), out var httpstatus);
	        status = (int)httpstatus;
	        // Any status other than 200 is reported through status while the caller still gets a
	        // displayable blank image.
	        if (httpstatus != HttpStatusCode.OK)
		        return BlankImage;
	        return image;
        }

        /// <summary>
        /// Gets an image to display on a web form to authenticate the user.
        /// </summary>
        /// <param name="sessionId">The id of the session the user is in.</param>
        /// <param name="username">The username.</param>
        /// <param name="status">Status of the web request.</param>
        /// <returns>The image to use, or a blank image if there was a problem getting it.</returns>
        public System.Drawing.Image GetImage(string sessionId, string username, out int status)
        {
            return GetImage(sessionId, username, ImageAddress, out status);
        }

        /// <summary>
        /// Gets a message to display on a web form to inform the user of something.
        /// The message should be set using the SendCustomMessage method.
        /// </summary>
        /// <param name="sessionId">The id of the session the user is in.</param>
        /// <param name="username">The username.</param>
        /// <param name="status">Status of the web request.</param>
        /// <returns>The image which will display the message, or a blank image if an error occurs.</returns>
		public System.Drawing.Image GetMessage(string sessionId, string username, out int status)
        {
            return GetImage(sessionId, username, MessageAddress, out status);
        }

		private System.Drawing.Image GetPinsafeResponse(string requestUrl, out HttpStatusCode status) {

			ServicePointManager.SecurityProtocol = EnableTls1 ? SecurityProtocolType.Tls : EnableTls11 ? SecurityProtocolType.Tls11 : SecurityProtocolType.Tls12;
			var request = (HttpWebRequest) WebRequest.Create (requestUrl);
			if (AcceptSelfSigned) {
				request.ServerCertificateValidationCallback = DummyCertificateValidator;
			}
			HttpWebResponse response;
			try {
				// Error statuses arrive as a WebException carrying the response; the filter below
				// lets exceptions without a response escape.
				response = (HttpWebResponse) request.GetResponse ();
			} catch (WebException e) when (e.Response != null) {
				// An error status comes back as an exception that carries the response.
				response = (HttpWebResponse) e.Response;
			}
			status = response.StatusCode;
			if (status == HttpStatusCode.OK) {
				// The body is copied in 1 KB chunks into memory, so the network response can be
				// closed before the image is decoded.
				var mem = new MemoryStream ();
				var resStream = response.GetResponseStream ();
				if (resStream != null) {
					var bytes = new byte[1024];
					var bytesRead = resStream.Read (bytes, 0, 1024);
					while (bytesRead > 0) {
						mem.Write (bytes, 0, bytesRead);
						bytesRead = resStream.Read (bytes, 0, 1024);
					}
				}
				response.Close ();
				// The MemoryStream is not disposed here, since Image.FromStream needs its stream
				// for as long as the image is in use.
				return System.Drawing.Image.FromStream (mem);
			}
			response.Close ();
			// Null is returned for every non-OK status; GetImage replaces it with a blank image.
			return null;
		}

	    private string AdjustUsername(string username)
	    {
	        // Null or empty input becomes an empty string, so request elements are never written
	        // with a null value.
	        if (string.IsNullOrEmpty(username))
	            return "";
	        if (settings.IgnoreDomainPrefix)
	        {
	            var pos = username.IndexOf("\\", StringComparison.Ordinal);
                if (pos < 0)
	                pos = username.IndexOf ("/", StringComparison.Ordinal);
	            // A separator at position 0 is left in place, since pos must be greater than zero.
	            if (pos > 0 && pos < username.Length)
	                username = username.Substring (pos + 1);
	        }
	        if (settings.IgnoreDomainSuffix)
	        {
	            var atPos = username.IndexOf('@');
	            if (atPos > 0)
	                username = username.Substring (0, atPos);
	        }
	        return username;
	    }
    }
}
