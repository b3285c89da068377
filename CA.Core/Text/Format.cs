using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CA.Core.Text
{
    /// <summary>Culture-independent text for logs and messages.</summary>
    public static class Format
    {
        public static string Text(string format, params object[] args)
        {
            if (args == null || args.Length == 0)
                return format;

            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>The items separated by ", ".</summary>
        public static string List(IEnumerable items)
        {
            if (items == null)
                return string.Empty;

            return string.Join(", ", items.Cast<object>().Select(item => Convert.ToString(item, CultureInfo.InvariantCulture)));
        }

        public static string Values(params object[] values)
        {
            return List(values);
        }

        /// <summary>"name: value" pairs separated by ", ".</summary>
        public static string NamedValues(IDictionary<string, object> values)
        {
            if (values == null)
                return string.Empty;

            return string.Join(", ", values.Select(pair => pair.Key + ": " + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
        }

        /// <summary>Reads text whose UTF-8 bytes were taken as one character each (Latin-1) back as UTF-8.</summary>
        public static string EncodeFromUnicodeToUtf8(this string text)
        {
            if (text == null)
                return null;

            var bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(text);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>The reverse of EncodeFromUnicodeToUtf8: UTF-8 bytes of the text, one character each.</summary>
        public static string EncodeFromUtf8ToUnicode(this string text)
        {
            if (text == null)
                return null;

            var bytes = Encoding.UTF8.GetBytes(text);
            return Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
        }
    }
}
