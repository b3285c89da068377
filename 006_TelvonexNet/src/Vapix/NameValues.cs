/*
 * Builds NameValueCollection instances from name=value strings, compares two collections key by
 * key, and formats one as a comma-separated list.
 */
using System;
using System.Collections.Specialized;
using CA.Core.Collections;

namespace Telvonex.Net.Vapix
{
    public static class NameValues
    {
        public static NameValueCollection Parse(params string[] parameters)
        {
            var nameValues = new NameValueCollection();
            for (var i = 0; i < parameters.Length; i++)
            {
                // Splits at the first '=' only: "a=b=c" gives key a with value b=c, "flag" gives
                // key flag with a null value, and "=x" gives an empty key.
                var indexOfEqual = parameters[i].IndexOf("=", StringComparison.Ordinal);
                if (indexOfEqual == -1)
                {
                    nameValues.Add(parameters[i], null);
                }
                else
                {
                    nameValues.Add(parameters[i].Substring(0, indexOfEqual), parameters[i].Substring(indexOfEqual + 1));
                }
            }

            return nameValues;
        }

        public static bool Equivalent(NameValueCollection left, NameValueCollection right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left == null || right == null || left.Count != right.Count)
            {
                return false;
            }

            // Count compares distinct keys, and each key's value is compared as a string
            // regardless of key order; a key repeated by Parse is compared by its comma-joined
            // values.
            foreach (string key in left)
            {
                if (left[key] != right[key])
                {
                    Console.WriteLine("({0}={1}) != ({2}={3})", key, left[key], key, right[key]);
                    return false;
                }
            }

            return true;
        }

        public static string ToString(NameValueCollection collection)
        {
            return collection.ToString<string>(", ", n => n + "=" + collection[n]);
        }
    }
}
