using System.Collections.Generic;

namespace System.Linq
{
    public static class NameListExtensions
    {
        /// <summary>
        /// The base name when no existing name equals it, else "baseName (2)", "baseName (3)"... the first that is free.
        /// </summary>
        public static string GetUniqueName(this IEnumerable<string> existingNames, string baseName)
        {
            return GetUniqueName(existingNames, baseName, counter => $"{baseName} ({counter})");
        }

        /// <summary>
        /// The base name when no existing name equals it, else "baseName 2", "baseName 3"... the first that is free.
        /// </summary>
        public static string GetUniqueNameWithoutParenthesis(this IEnumerable<string> existingNames, string baseName)
        {
            return GetUniqueName(existingNames, baseName, counter => $"{baseName} {counter}");
        }

        /// <summary>The strings separated by ", " (for log lines).</summary>
        public static string List(this IEnumerable<string> values)
        {
            return string.Join(", ", values);
        }

        private static string GetUniqueName(IEnumerable<string> existingNames, string baseName, Func<int, string> numbered)
        {
            var names = new HashSet<string>(existingNames.Where(name => name != null));
            if (!names.Contains(baseName))
            {
                return baseName;
            }

            // Numbering starts at 2, so the first duplicate reads as the second copy.
            var counter = 2;
            string newName;
            do
            {
                newName = numbered(counter);
                counter++;
            }
            while (names.Contains(newName));

            return newName;
        }
    }
}
