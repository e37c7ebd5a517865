// Stand-in for SharePoint (Microsoft.SharePoint.dll), with only the members the sign-in pages call.
// The site is one web application whose zones sign in with forms against the directory of the
// ActiveDirectoryMembershipProvider that the site's web.config lists; a session token is the
// FedAuth cookie, which holds the user's name.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public enum SPFormsAuthenticationOption
    {
        None,
        PersistCookie,
        PersistentSignInRequest
    }

    public class SPContext
    {
        /// <summary>
        /// There is a context while a request of the site runs.
        /// </summary>
        public static SPContext Current
        {
            get { return HttpContext.Current == null ? null : new SPContext(); }
        }
    }

    public static class SPSecurityContext
    {
        /// <summary>
        /// A token for the user when the directory accepts the password, else null.
        /// </summary>
        public static SecurityToken SecurityTokenForFormsAuthentication(Uri context, MembershipProvider membershipProvider,
            RoleProvider roleProvider, string username, string password, SPFormsAuthenticationOption options)
        {
            var membership = (MembershipSection)WebConfigurationManager.GetSection("system.web/membership");
            var provider = membership.Providers.Cast<ProviderSettings>().LastOrDefault(p => p.Type.Contains("ActiveDirectoryMembershipProvider"));
            if (provider == null || string.IsNullOrEmpty(password))
            {
                return null;
            }
            var connection = WebConfigurationManager.ConnectionStrings[provider.Parameters["connectionStringName"]].ConnectionString;
            var attribute = provider.Parameters["attributeMapUsername"];
            try
            {
                SearchResult user = new DirectorySearcher(new DirectoryEntry(connection), "(" + attribute + "=" + username + ")").FindOne();
                if (user == null)
                {
                    return null;
                }
                string dn = user.Path.Substring(user.Path.IndexOf('/', "LDAP://".Length) + 1);
                new DirectoryEntry(connection, dn, password, AuthenticationTypes.None).RefreshCache();
                return new UserNameSecurityToken(username, null);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public enum SPUrlZone
    {
        Default
    }

    public class SPFormsAuthenticationProvider
    {
        public MembershipProvider MembershipProvider
        {
            get { return null; }
        }

        public RoleProvider RoleProvider
        {
            get { return null; }
        }
    }

    public class SPIisSettings
    {
        public SPFormsAuthenticationProvider FormsClaimsAuthenticationProvider
        {
            get { return new SPFormsAuthenticationProvider(); }
        }
    }

    public class SPWebApplication
    {
        /// <summary>
        /// The site is the one web application, at whatever address it is asked for.
        /// </summary>
        public static SPWebApplication Lookup(Uri requestUri)
        {
            return new SPWebApplication();
        }

        public Dictionary<SPUrlZone, SPIisSettings> IisSettings
        {
            get { return new Dictionary<SPUrlZone, SPIisSettings> { { SPUrlZone.Default, new SPIisSettings() } }; }
        }
    }
}

namespace Microsoft.SharePoint.IdentityModel
{
    public class SPFederationAuthenticationModule
    {
        public static SPFederationAuthenticationModule Current
        {
            get { return HttpContext.Current == null ? null : new SPFederationAuthenticationModule(); }
        }

        /// <summary>
        /// Signs the user in for this request and writes the session cookie.
        /// </summary>
        public void SetPrincipalAndWriteSessionToken(SecurityToken token)
        {
            string username = ((UserNameSecurityToken)token).UserName;
            HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(username), new string[0]);
            HttpContext.Current.Response.Cookies.Add(new HttpCookie("FedAuth", Convert.ToBase64String(Encoding.UTF8.GetBytes(username)))
            {
                HttpOnly = true,
                Path = "/"
            });
        }
    }
}
