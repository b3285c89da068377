/*
 * Pulls the app name, package name and application id out of package configuration text, using one
 * regular expression for each and taking the first match. A missing app name or package name
 * throws ApplicationFileParseException, while a missing id gives null.
 */
using System.Text.RegularExpressions;

namespace Client.Management.Acap.Private
{
    class PackageConfFileParser : IPackageConfFileParser
    {
        /// <summary>
        /// App name and id take only word characters after the opening quote, while the package
        /// name takes everything up to the next quote, so APPNAME="my-app" yields my.
        /// </summary>
        private const string AppNamePattern = "APPNAME=\"(?<name>\\w+)";
        private const string PkgNamePattern = "PACKAGENAME=\"(?<name>[^\"]*)";
        private const string AppIdPattern = "APPID=\"(?<name>\\w+)";

        public PackageConfFileInfo Parse(string fileContent)
        {
            return new PackageConfFileInfo(ExtractStringByPattern(fileContent, AppNamePattern, false),
                ExtractStringByPattern(fileContent, PkgNamePattern, false),
                ExtractStringByPattern(fileContent, AppIdPattern, true));
        }

        private static string ExtractStringByPattern(string fileContents, string pattern, bool isOptional)
        {
            var regex = new Regex(pattern);
            var matches = regex.Matches(fileContents);

            // Only the first match counts; later occurrences are ignored.
            if (matches.Count > 0)
            {
                return matches[0].Groups["name"].ToString();
            }

            if (isOptional)
            {
                return null;
            }

            throw new ApplicationFileParseException("Name not found");
        }
    }
}
