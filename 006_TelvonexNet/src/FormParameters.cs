/*
 * Collects key/value pairs in insertion order and serializes them into a form-style
 * "key=value&..." string. Each key and value is percent-encoded character by character, using a
 * precomputed table for codes up to 255. Spaces become '+', and characters above 255 are expanded
 * into their UTF-8 bytes as %xx sequences. Duplicate keys are kept as separate pairs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace Telvonex.Net
{
    public class FormParameters
    {
        private const string NoQuoting = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789' _.-";

        /// <summary>
        /// Built once by the static initializer and shared read-only by all instances.
        /// </summary>
        private static readonly string[] quoteArray = InitializeQuoteArray();

        private readonly List<KeyValuePair> parameters = new List<KeyValuePair>();

        /// <summary>
        /// Maps each code 0–255 to itself when it is listed in NoQuoting, otherwise to lowercase
        /// %xx; for example '/' becomes "%2f". Space and the apostrophe stay literal in this table.
        /// </summary>
        private static string[] InitializeQuoteArray()
        {
            var array = new string[256];
            for (var index = 0; index < 256; ++index)
            {
                var ch = (char)index;
                if (NoQuoting.IndexOf(ch) == -1)
                    array[index] =
                        string.Format(CultureInfo.InvariantCulture, "%{0:x2}", new object[1]
                        {
                            index
                        });
                else
                {
                    array[index] = ch.ToString(CultureInfo.InvariantCulture);
                }
            }
            return array;
        }

        public void Add(string key, string value)
        {
            // Only the key is checked; a null value is accepted and later written as an empty
            // string.
            if (key == null)
                throw new ArgumentNullException("key");
            var nameValuePair = new KeyValuePair(key, value);
            parameters.Add(nameValuePair);
        }

        /// <summary>
        /// Each read wraps the live list, so the view reflects later Add calls but cannot be used
        /// to change the list.
        /// </summary>
        public ReadOnlyCollection<KeyValuePair> Parameters => new ReadOnlyCollection<KeyValuePair>(parameters);

        public int Count => parameters.Count;

        public string GetParameterString(bool skipNullValuedParameters)
        {
            var stringBuilder = new StringBuilder();
            foreach (var parameter in Parameters)
            {
                // With skipping on, both null and empty values are dropped; with it off they still
                // appear as "key=".
                if (!skipNullValuedParameters || !string.IsNullOrEmpty(parameter.Value))
                    stringBuilder.Append(
                        string.Format(CultureInfo.InvariantCulture, "{0}={1}&", new object[2]
                        {
                            QuoteUrlPath(parameter.Key, true),
                            QuoteUrlPath(parameter.Value ?? string.Empty, true)
                        })
                    );
            }

            // Drops the trailing '&' left by the last pair; an empty collection yields an empty
            // string.
            if (stringBuilder.Length > 0)
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            return stringBuilder.ToString();
        }

        private static string QuoteUrlPath(string str, bool quoteSpace)
        {
            var stringBuilder = new StringBuilder();
            foreach (var chr in str)
            {
                // Space is handled before the table, so it becomes '+' even though the table would
                // leave it literal. Example: "a b/c" encodes to "a+b%2fc".
                if (quoteSpace && chr == ' ')
                    stringBuilder.Append("+");
                else if (chr > 255)
                    stringBuilder.Append(ToHexString(chr));
                else
                {
                    // chr is at most 255 here, so it is always a valid index into the 256-entry
                    // table.
                    stringBuilder.Append(quoteArray[chr]);
                }
            }

            return stringBuilder.ToString();
        }

        private static string ToHexString(char chr)
        {
            var bytes = new UTF8Encoding().GetBytes(chr.ToString());
            var stringBuilder = new StringBuilder();
            foreach (var num in bytes)
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "%{0}", Convert.ToString(num, 16));
            return stringBuilder.ToString();
        }

        public string GetParameterString()
        {
            // This default keeps null- and empty-valued parameters.
            return GetParameterString(false);
        }
    }
}
