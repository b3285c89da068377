using System;

namespace System
{
    /// <summary>
    /// Adds comparison-aware overloads of string operations missing from .NET Framework 4.8.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Replaces a part of a given string with a value which case-insensitive equals the oldValue.
        /// </summary>
        /// <example>
        /// string sTest = "Test";
        /// System.Console.WriteLine(sTest.Replace("teS", "Works!", true));
        /// </example>
        /// <output>
        /// Works!t
        /// </output>
        /// <param name="fullOriginalString">The String we have to search</param>
        /// <param name="oldValue">Find this value</param>
        /// <param name="newValue">Replace value</param>
        /// <param name="comparisonType">In which way we have to compare the oldValue with parts of the fullOriginalString we have to search in</param>
        /// <returns>The new string</returns>
        public static string Replace(this String fullOriginalString, string oldValue, string newValue, 
            StringComparison comparisonType)
        {
            if (oldValue == null)
            {
                throw new ArgumentNullException("oldValue", "String cannot be null.");
            }

            // An empty oldValue would match at every index and never advance the loop.
            if (oldValue.Length == 0)
            {
                throw new ArgumentException("String cannot be of zero length.", "oldValue");
            }

            if (newValue == null)
            {
                newValue = string.Empty;
            }

            int foundAt = 0;

            while ((foundAt = fullOriginalString.IndexOf(oldValue, foundAt, comparisonType)) != -1)
            {
                fullOriginalString = fullOriginalString.Substring(0, foundAt) +
                    newValue + fullOriginalString.Substring(foundAt + oldValue.Length);
                // Searching restarts after the inserted text, so a newValue containing oldValue is
                // not replaced again.
                foundAt = foundAt + newValue.Length;
            }
            return fullOriginalString;
        }

        /// <summary>
        /// Gets the hash code for a given string (with all the different kinds of StringComparison types supported).
        /// </summary>
        /// <param name="str">The string we need to calculate the hash code from</param>
        /// <param name="comparisonType">The type of StringComparison we should take into account</param>
        /// <returns>An integer hash value</returns>
        public static int GetHashCode(this string str, StringComparison comparisonType)
        {
            if (str == null)
            {
                // Null throws NullReferenceException to match calling an instance method on null.
                throw new NullReferenceException("str");
            }

            switch(comparisonType)
            {
                case StringComparison.CurrentCulture:
                {
                    // Hashes come from the matching StringComparer so equal strings under that
                    // comparison share a hash.
                    return StringComparer.CurrentCulture.GetHashCode(str);
                }
                case StringComparison.CurrentCultureIgnoreCase:
                {
                    return StringComparer.CurrentCultureIgnoreCase.GetHashCode(str);
                }
                case StringComparison.InvariantCulture:
                {
                    return StringComparer.InvariantCulture.GetHashCode(str);
                }
                case StringComparison.InvariantCultureIgnoreCase:
                {
                    return StringComparer.InvariantCultureIgnoreCase.GetHashCode(str);
                }
                case StringComparison.Ordinal:
                {
                    return StringComparer.Ordinal.GetHashCode(str);
                }
                case StringComparison.OrdinalIgnoreCase:
                {
                    return StringComparer.OrdinalIgnoreCase.GetHashCode(str);
                }
                default:
                {
                    throw new ArgumentException("Unsupported comparison type.", "comparisonType");
                }
            }
        }

        public static int IndexOf(this string str, char value, StringComparison comparisonType)
        {
            return str.IndexOf(value.ToString(), comparisonType);
        }

        public static bool Contains(this string str, char? value, StringComparison comparisonType)
        {
            if (!value.HasValue)
            {
                throw new ArgumentNullException("value", "value cannot be null.");
            }

            // Undefined enum values are rejected up front instead of failing inside IndexOf.
            if (!Enum.IsDefined(typeof(StringComparison), comparisonType))
            {
                throw new ArgumentException("comparisonType is not a member of StringComparison",
                               "comparisonType");
            }

            return str.IndexOf(value.ToString(), comparisonType) >= 0;
        }

        public static bool Contains(this string s, char c, StringComparison comparisonType)
        {
            // Delegates to the string overload, which performs the enum check.
            return s.Contains(c.ToString(), comparisonType);
        }

        public static bool Contains(this string str, String substring, StringComparison comp)
        {
            if (substring == null)
            {
                throw new ArgumentNullException("substring", "substring cannot be null.");
            }

            if (!Enum.IsDefined(typeof(StringComparison), comp))
            {
                throw new ArgumentException("comp is not a member of StringComparison",
                               "comp");
            }

            return str.IndexOf(substring, comp) >= 0;
        }

        public static bool StartsWith(this string s, char c)
        {
            // Ordinal comparison matches the exact character without culture rules.
            return s.StartsWith(c.ToString(), StringComparison.Ordinal);
        }

        public static bool EndsWith(this string s, char c)
        {
            return s.EndsWith(c.ToString(), StringComparison.Ordinal);
        }
    }
}
