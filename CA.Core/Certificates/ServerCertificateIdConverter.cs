using System.Linq;

namespace CA.Core.Certificates
{
    public static class ServerCertificateIdConverter
    {
        private const int IdLength = 16;
        private const int GroupLength = 4;

        /// <summary>
        /// The short id a person compares to recognise a server certificate: the first 16 hex
        /// digits of its SHA-256 hash in groups of four (e.g. "1A2B-3C4D-5E6F-7081"); null when
        /// there is no hash.
        /// </summary>
        public static string ToServerCertificateId(string sha256Hash)
        {
            if (string.IsNullOrWhiteSpace(sha256Hash) || sha256Hash.Length < IdLength)
            {
                return null;
            }

            var digits = sha256Hash.Substring(0, IdLength).ToUpperInvariant();
            return string.Join("-", Enumerable.Range(0, IdLength / GroupLength).Select(i => digits.Substring(i * GroupLength, GroupLength)));
        }
    }
}
