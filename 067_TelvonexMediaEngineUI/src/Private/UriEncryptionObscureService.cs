/*
 * Masks the values of the key= and nonce= query parameters in a source string, for example
 * "a?key=abc&b=1" becomes "a?key=*&b=1".
 */
using System;

namespace Telvonex.MediaEngine.UI.Private
{
    public static class UriEncryptionObscureService
    {
        /// <summary>
        /// A null source comes back empty, because the first pass returns string.Empty and the
        /// second finds nothing to mask.
        /// </summary>
        public static string GetSourceWithObscuredEncryption(string source)
        {
            source = GetObscuredValue(source, "key=");
            source = GetObscuredValue(source, "nonce=");

            return source;
        }

        private static string GetObscuredValue(string source, string key)
        {
            if (source == null)
            {
                return string.Empty;
            }

            // Only the first occurrence is masked, matched by exact ordinal text.
            var keyIndex = source.IndexOf(key, StringComparison.Ordinal);
            if (keyIndex == -1)
            {
                return source;
            }

            // With no following "&", everything after the marker becomes "*", so "x?nonce=99"
            // becomes "x?nonce=*".
            var ampersandIndex = source.IndexOf("&", keyIndex, StringComparison.Ordinal);
            return
                ampersandIndex == -1
                ? FormattableString.Invariant($"{source.Substring(0, keyIndex)}{key}*")
                : FormattableString.Invariant($"{source.Substring(0, keyIndex)}{key}*{source.Substring(ampersandIndex)}");
        }
    }
}
