/*
 * Checks a Basic-style credential string against the username and password given at construction.
 * The input is base64-decoded as UTF-8 and split once at the first colon.
 */
using System;
using System.Text;

namespace Telvonex.Vehicle.Data.Security
{
    internal class BasicAuthenticator : IAuthenticator
    {
        private readonly string username;
        private readonly string password;

        private const string CredentialsSeparator = ":";

        public BasicAuthenticator(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

        public bool Authenticate(string credentials)
        {
            if (string.IsNullOrEmpty(credentials))
            {
                return false;
            }

            // Malformed base64 makes Convert.FromBase64String throw FormatException, and it is not
            // caught here.
            string credentialsString = Encoding.UTF8.GetString(Convert.FromBase64String(credentials));
            // A count of 2 keeps any later colons in the password, so user:pa:ss yields user and
            // pa:ss.
            string[] segments = credentialsString.Split(CredentialsSeparator, 2);

            if (segments.Length == 2 && string.Equals(segments[0], username) && string.Equals(segments[1], password))
            {
                return true;
            }

            return false;
        }
    }
}
