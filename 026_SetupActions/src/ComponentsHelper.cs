/*
 * Validates a comma-separated component list. ToComponentList splits the string, and
 * IsComponentList requires a non-null result in which every entry is one of
 * KnownComponentNames.All.
 */
using System;
using System.Linq;

namespace SetupActions
{
    internal static class ComponentsHelper
    {
        /// <summary>
        /// Checks if the given comma-separated string is a list of known components, separated by comma
        /// </summary>
        public static bool IsComponentList(string commaSeparatedListOfComponentNames)
        {
            var components = ToComponentList(commaSeparatedListOfComponentNames);

            return (components != null) && components.All(IsKnownComponent);
        }

        public static string[] ToComponentList(string commaSeparatedListOfComponentNames)
        {
            if (string.IsNullOrWhiteSpace(commaSeparatedListOfComponentNames))
            {
                return null;
            }

            // Empty entries are dropped, but entries are not trimmed. "A,,B" gives [A, B]; " A"
            // keeps its space and fails the exact match; ",," gives an empty array and so null.
            var list = commaSeparatedListOfComponentNames
                .Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (list.Length == 0)
            {
                return null;
            }

            return list;
        }

        private static bool IsKnownComponent(string component)
        {
            return KnownComponentNames.All.Contains(component);
        }
    }
}
