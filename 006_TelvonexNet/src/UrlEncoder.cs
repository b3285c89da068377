/*
 * Percent-encodes a string byte by byte. The text is converted with the given encoding, UTF-8 by
 * default. ASCII letters, digits and ( ) * - . _ ! pass through, and every other byte becomes %
 * followed by two lowercase hex digits, so a space becomes %20, never +.
 */
using System.Collections.Generic;
using System.Text;
using Telvonex.Core.Contracts;

namespace Telvonex.Net
{
    /// <summary>
    /// This URL encoder is used when UrlPath.TryCreate have opted out of using UrlPath.StringToEscapedString() which use invalid password chars and show a wrong url in the vapix api
    /// </summary>
    internal static class UrlEncoder
    {
        internal static string Encode(string urlString)
        {
            Parameter.RequiresNotNull(urlString);

            return Encode(urlString, Encoding.UTF8);
        }

        internal static string Encode(string urlString, Encoding encoding)
        {
            Parameter.RequiresNotNull(urlString);
            Parameter.RequiresNotNull(encoding);

            byte[] bytes = encoding.GetBytes(urlString);
            return Encoding.ASCII.GetString(UrlEncode(bytes));
        }

        private static byte[] UrlEncode(byte[] bytes)
        {
            var encodedBytes = new List<byte>();
            foreach (var b in bytes)
            {
                // Bytes of 0x80 and above map to chars outside the pass-through sets, so non-ASCII
                // text is always escaped; e.g. é in UTF-8 is C3 A9 and yields %c3%a9.
                var c = (char)b;
                if (IsWithinSafeCharsBlock(c) || safeSpecificChars.Contains(c))
                {
                    encodedBytes.Add(b);
                }
                else
                {
                    encodedBytes.Add((byte)'%');
                    encodedBytes.Add((byte)IntToHex((b >> 4) & 0xf));
                    encodedBytes.Add((byte)IntToHex(b & 0xf));
                }
            }

            return encodedBytes.ToArray();
        }

        private static char IntToHex(int charInteger)
        {
            // 48 is '0' and 97 is 'a', so 0-9 map to digits and 10-15 map to a-f; e.g. 12 gives
            // 'c'.
            if (charInteger <= 9)
            {
                return (char)(charInteger + 48);
            }

            return (char)(charInteger - 10 + 97);
        }

        private static bool IsWithinSafeCharsBlock(char ch)
        {
            return (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9');
        }

        private static readonly HashSet<char> safeSpecificChars = new HashSet<char>()
        {
            '(', ')', '*', '-', '.', '_', '!'
        };
    }
}
