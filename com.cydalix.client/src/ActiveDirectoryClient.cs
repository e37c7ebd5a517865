using System;
using System.Configuration;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Web.Configuration;

namespace com.cydalix.client
{
    /// <summary>
    /// Checks, changes and resets users' directory passwords. The directory is the one of the
    /// membership provider named by <see cref="SwivelSettings.MembershipProvider"/> in the
    /// application's configuration: its connection string (LDAP://host:port/base) and the
    /// attribute that holds the username.
    /// </summary>
    public class ActiveDirectoryClient
    {
        /// <summary>
        /// Windows error numbers returned by CheckPassword.
        /// </summary>
        private const int ERROR_LOGON_FAILURE = 1326;
        public const int ERROR_PASSWORD_EXPIRED = 1330;
        public const int ERROR_PASSWORD_MUST_CHANGE = 1907;

        private const string PASSWORD_ATTR = "userPassword";
        private const string PASSWORD_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";

        private readonly SwivelSettings settings;
        private readonly TextSettings text;

        public ActiveDirectoryClient(SwivelSettings settings, TextSettings text)
        {
            this.settings = settings;
            this.text = text;
        }

        /// <summary>
        /// Why the last change or reset failed.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Checks the user's password against the directory.
        /// </summary>
        /// <returns>0 when it is right, -1 when password management is off or the directory can't
        /// be asked, else the Windows error number: 1330 for an expired password, 1907 for one that
        /// must be changed, 1326 otherwise.</returns>
        public int CheckPassword(string username, string password)
        {
            if (!settings.ManageADPasswords)
            {
                return -1;
            }
            try
            {
                string path = FindUser(username);
                if (path == null)
                {
                    return ERROR_LOGON_FAILURE;
                }
                Bind(path, password);
                return 0;
            }
            catch (Exception e)
            {
                return BindError(e);
            }
        }

        /// <summary>
        /// Changes the user's password with their own credentials.
        /// </summary>
        public bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            if (!settings.ManageADPasswords)
            {
                Error = text.ChangePasswordDisabled;
                return false;
            }
            string path;
            DirectoryEntry user;
            try
            {
                path = FindUser(username);
                if (path == null)
                {
                    Error = string.Format(text.UserNotFound, username);
                    return false;
                }
                user = Bind(path, oldPassword);
            }
            catch (Exception e)
            {
                Error = BindError(e) == -1 ? e.Message : text.IncorrectOldPassword;
                return false;
            }
            return SetPassword(user, newPassword);
        }

        /// <summary>
        /// Sets a new random password for the user with the service account.
        /// </summary>
        /// <returns>The new password, or null with <see cref="Error"/> set.</returns>
        public string ResetPassword(string username)
        {
            try
            {
                string path = FindUser(username);
                if (path == null)
                {
                    Error = string.Format(text.UserNotFound, username);
                    return null;
                }
                string newPassword = RandomPassword();
                return SetPassword(new DirectoryEntry(path, settings.UserAccount, settings.UserPassword, AuthenticationTypes.None), newPassword)
                    ? newPassword
                    : null;
            }
            catch (Exception e)
            {
                Error = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Sends the user their new password through the Swivel server.
        /// </summary>
        public bool SendResetPasswordAlert(string username, string newPassword)
        {
            var client = new SwivelClient(settings, text);
            if (client.SendCustomMessage(username, string.Format(text.ResetPasswordAlert, newPassword)))
            {
                return true;
            }
            Error = client.ErrorMessage;
            return false;
        }

        private bool SetPassword(DirectoryEntry user, string newPassword)
        {
            try
            {
                user.Properties[PASSWORD_ATTR].Value = newPassword;
                user.CommitChanges();
                return true;
            }
            catch (Exception)
            {
                Error = text.PasswordPolicyError;
                return false;
            }
        }

        /// <summary>
        /// The LDAP path of the user's entry, searched for with the service account when one is
        /// set, or null when there is none.
        /// </summary>
        private string FindUser(string username)
        {
            var membership = (MembershipSection)ConfigurationManager.GetSection("system.web/membership");
            ProviderSettings provider = membership == null ? null : membership.Providers[settings.MembershipProvider];
            if (provider == null)
            {
                throw new ConfigurationErrorsException("Membership provider \"" + settings.MembershipProvider + "\" not found");
            }
            string connection = ConfigurationManager.ConnectionStrings[provider.Parameters["connectionStringName"]].ConnectionString;
            var root = string.IsNullOrEmpty(settings.UserAccount)
                ? new DirectoryEntry(connection)
                : new DirectoryEntry(connection, settings.UserAccount, settings.UserPassword, AuthenticationTypes.None);
            var searcher = new DirectorySearcher(root, "(" + provider.Parameters["attributeMapUsername"] + "=" + Escape(username) + ")");
            SearchResult result = searcher.FindOne();
            return result == null ? null : result.Path;
        }

        /// <summary>
        /// Binds as the user, which throws when the directory refuses the password.
        /// </summary>
        private static DirectoryEntry Bind(string path, string password)
        {
            var user = new DirectoryEntry(path, DistinguishedName(path), password, AuthenticationTypes.None);
            user.RefreshCache();
            return user;
        }

        /// <summary>
        /// "LDAP://host:port/uid=a,dc=b" gives "uid=a,dc=b".
        /// </summary>
        private static string DistinguishedName(string path)
        {
            return path.Substring(path.IndexOf('/', "LDAP://".Length) + 1);
        }

        /// <summary>
        /// The directory's answer to a failed bind as a Windows error number. Active Directory puts
        /// the reason in its message as "data 532" (expired) or "data 773" (must change).
        /// </summary>
        private static int BindError(Exception e)
        {
            string message = e.ToString();
            if (message.Contains("data 532"))
            {
                return ERROR_PASSWORD_EXPIRED;
            }
            if (message.Contains("data 773"))
            {
                return ERROR_PASSWORD_MUST_CHANGE;
            }
            return message.Contains("nvalid credentials") || message.Contains("nvalid Credentials") ? ERROR_LOGON_FAILURE : -1;
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29");
        }

        private static string RandomPassword()
        {
            var bytes = new byte[12];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            var password = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                password[i] = PASSWORD_CHARS[bytes[i] % PASSWORD_CHARS.Length];
            }
            return new string(password);
        }
    }
}
