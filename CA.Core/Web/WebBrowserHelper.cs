namespace CA.Core.Web
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// The browser Windows opens http addresses with.
    /// </summary>
    public static class WebBrowserHelper
    {
        public const string MsEdge = "msedge.exe";

        public const string InternetExplorer = "iexplore.exe";

        private const string UserChoiceKey = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
        private const string OpenCommandKeyFormat = @"{0}\shell\open\command";

        /// <summary>
        /// The browser's program path from the user's http choice; Edge when none is set.
        /// </summary>
        public static string GetSystemDefaultBrowser()
        {
            using (var userChoice = Registry.CurrentUser.OpenSubKey(UserChoiceKey))
            {
                var progId = userChoice?.GetValue("ProgId") as string;
                if (string.IsNullOrEmpty(progId))
                {
                    return MsEdge;
                }

                using (var command = Registry.ClassesRoot.OpenSubKey(string.Format(OpenCommandKeyFormat, progId)))
                {
                    var commandLine = command?.GetValue(null) as string;
                    if (string.IsNullOrEmpty(commandLine))
                    {
                        return MsEdge;
                    }

                    // "C:\path\browser.exe" --args "%1" -> C:\path\browser.exe
                    if (commandLine.StartsWith("\"", StringComparison.Ordinal))
                    {
                        return commandLine.Substring(1, commandLine.IndexOf('"', 1) - 1);
                    }

                    var space = commandLine.IndexOf(' ');
                    return space < 0 ? commandLine : commandLine.Substring(0, space);
                }
            }
        }
    }
}
