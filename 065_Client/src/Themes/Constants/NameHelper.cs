/*
 * Turns a theme's name into "light" or "dark" and tests for the dark theme, matching only the
 * exact, case-sensitive names YellowLight and YellowDark.
 */
using Telvonex.UI.Components;
using static Telvonex.Core.Contracts.Asserter;

namespace Client.Themes.Constants
{
    public static class NameHelper
    {
        public static string ToWebPageThemeNames(Theme theme)
        {
            switch (theme.Name)
            {
                case "YellowLight":
                    return "light";
                case "YellowDark":
                    return "dark";
            }
            // Any other name, e.g. "yellowdark" in lower case, ends here with the thrown exception
            // carrying that name.
            throw FailException("Unknown resource name: {0}", theme.Name);
        }

        public static bool IsDarkTheme(Theme theme)
        {
            return theme.Name == "YellowDark";
        }
    }
}
