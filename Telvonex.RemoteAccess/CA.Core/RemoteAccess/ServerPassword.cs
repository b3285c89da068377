using System;
using System.Security.Cryptography;

namespace CA.Core.RemoteAccess
{
    /// <summary>
    /// Random passwords for remote access.
    /// </summary>
    public static class ServerPassword
    {
        /// <summary>
        /// 32 random bytes from the system's cryptographic generator, as Base64.
        /// </summary>
        public static string CreateRandomServerPassword()
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            return Convert.ToBase64String(bytes);
        }
    }
}
