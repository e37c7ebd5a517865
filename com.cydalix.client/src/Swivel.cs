using System;
using System.Web;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace com.cydalix.client
{
    /// <summary>
    /// The type of cookie to be generated for the user should their authentication succeed.
    /// </summary>
    public enum CookieType { 
        /// <summary>
        /// A Swivel cookie is required as the user's login is the only thing completing their authentication process.
        /// </summary>
        Swivel,
        /// <summary>
        /// A single-stage cookie is required as the user has authenticated against Sharepoint elsewhere.
        /// </summary>
        Single,
        /// <summary>
        /// A PIN change was initiated.
        /// </summary>
        ChangePIN
    }

    /// <summary>
    /// The degree of detail written to the agent log file.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Declared from least to most detail, so Off is 0 and Debug is 4. Reordering the members
        /// changes these numeric values.
        /// </summary>
        Off,
        Error,
        Warning,
        Info,
        Debug
    }

}
