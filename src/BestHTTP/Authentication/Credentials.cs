using System;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Used to store authentication information, like username and password.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// The type of the authenticaton.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// Authenticaton's username field
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Authenticaton's password field
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Constructs a Credentials object with the parameters specified.
        /// </summary>
        /// <param name="userName">UserName</param>
        /// <param name="password">Password</param>
        public Credentials(string userName, string password)
            : this(AuthenticationTypes.Unknown, userName, password)
        {
        }

        /// <summary>
        /// Constructs a Credentials object with the parameters specified.
        /// </summary>
        /// <param name="type">Type</param>
        /// <param name="userName">UserName</param>
        /// <param name="password">Password</param>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            // All three values are set only here; the private setters keep them fixed for the
            // object's lifetime, and null or empty names and passwords are stored unchecked.
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }
}
