// Stand-in for a network camera's HTTP authentication (RFC 2617 Digest, qop=auth, MD5).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Stubs.Camera
{
    /// <summary>
    /// Issues Digest challenges and checks Authorization headers against one user and password.
    /// </summary>
    public sealed class DigestAuthentication
    {
        public const string Realm = "Camera Stand-in";
        private readonly string userName;
        private readonly string password;
        private readonly HashSet<string> issuedNonces = new HashSet<string>();

        public DigestAuthentication(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        public string CreateChallenge()
        {
            var nonce = Guid.NewGuid().ToString("N");
            lock (issuedNonces)
            {
                issuedNonces.Add(nonce);
            }

            return $"Digest realm=\"{Realm}\", nonce=\"{nonce}\", qop=\"auth\", algorithm=MD5";
        }

        /// <summary>
        /// True when the header is a Digest answer, for this user, to a nonce issued here, with the
        /// right response for the method.
        /// </summary>
        public bool IsAuthorized(string authorizationHeader, string method)
        {
            if (authorizationHeader == null || !authorizationHeader.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var fields = ParseFields(authorizationHeader.Substring(7));
            if (!fields.TryGetValue("username", out var user) || user != userName
                || !fields.TryGetValue("nonce", out var nonce) || !fields.TryGetValue("uri", out var uri)
                || !fields.TryGetValue("response", out var response))
            {
                return false;
            }

            lock (issuedNonces)
            {
                if (!issuedNonces.Contains(nonce))
                {
                    return false;
                }
            }

            var ha1 = Md5Hex($"{userName}:{Realm}:{password}");
            var ha2 = Md5Hex($"{method}:{uri}");
            string expected;
            if (fields.TryGetValue("qop", out var qop))
            {
                fields.TryGetValue("nc", out var nc);
                fields.TryGetValue("cnonce", out var cnonce);
                expected = Md5Hex($"{ha1}:{nonce}:{nc}:{cnonce}:{qop}:{ha2}");
            }
            else
            {
                expected = Md5Hex($"{ha1}:{nonce}:{ha2}");
            }

            return string.Equals(expected, response, StringComparison.OrdinalIgnoreCase);
        }

        private static Dictionary<string, string> ParseFields(string text)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var i = 0;
            while (i < text.Length)
            {
                while (i < text.Length && (text[i] == ' ' || text[i] == ',')) i++;
                var eq = text.IndexOf('=', i);
                if (eq < 0) break;
                var key = text.Substring(i, eq - i).Trim();
                i = eq + 1;
                string value;
                if (i < text.Length && text[i] == '"')
                {
                    var end = text.IndexOf('"', i + 1);
                    if (end < 0) end = text.Length;
                    value = text.Substring(i + 1, end - i - 1);
                    i = end + 1;
                }
                else
                {
                    var end = text.IndexOf(',', i);
                    if (end < 0) end = text.Length;
                    value = text.Substring(i, end - i).Trim();
                    i = end;
                }

                fields[key] = value;
            }

            return fields;
        }

        private static string Md5Hex(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash) builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
