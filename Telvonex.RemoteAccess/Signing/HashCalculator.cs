using System.Security.Cryptography;
using System.Text;

namespace Telvonex.RemoteAccess.Signing
{
    /// <summary>
    /// SHA-256 of the value's UTF-8 bytes, as lower case hex (it stands in a host name).
    /// </summary>
    public class HashCalculator : IHashCalculator
    {
        public string ComputeHash(string value)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    text.Append(b.ToString("x2"));
                }

                return text.ToString();
            }
        }
    }
}
