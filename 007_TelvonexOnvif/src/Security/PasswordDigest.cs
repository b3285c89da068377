using System;
using System.Security.Cryptography;
using System.Text;

namespace Telvonex.Onvif.Security
{
    /// <summary>
    /// WS-Security UsernameToken password digest: Base64(SHA1(nonce + created + password)).
    /// </summary>
    public static class PasswordDigest
    {
        public static string Compute(byte[] nonce, string created, string password)
        {
            var createdBytes = Encoding.UTF8.GetBytes(created);
            var passwordBytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
            var buffer = new byte[nonce.Length + createdBytes.Length + passwordBytes.Length];
            Buffer.BlockCopy(nonce, 0, buffer, 0, nonce.Length);
            Buffer.BlockCopy(createdBytes, 0, buffer, nonce.Length, createdBytes.Length);
            Buffer.BlockCopy(passwordBytes, 0, buffer, nonce.Length + createdBytes.Length, passwordBytes.Length);
            using (var sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(buffer));
            }
        }
    }
}
