/*
 * Dark theme entry flagged as new: it uses the Dark resource set with the same dark icon as
 * DarkTheme, sorts at ThemeOrder.YellowDark and is stored under YellowDark.
 */
using JetBrains.Annotations;

namespace Client.Themes.Private
{
    /// <summary>
    /// Telvonex themes.
    /// </summary>
    [UsedImplicitly]
    internal class DarkYellowTheme : ThemeBase
    {
        public override string IconTemplate => Svg.ConstantIconKeys.TelvonexDarkThemeIconTemplate;

        public override ThemeOrder Order => ThemeOrder.YellowDark;

        public override bool IsNewTheme => true;

        /// <summary>
        /// ResourceNameHelper maps Dark to the web page name dark and counts it as a dark theme.
        /// </summary>
        public override string ThemeResources { get; } = "Dark";

        public override string RegKey { get; } = "YellowDark";

        public override string Name { get; } = Properties.Resources.DarkYellowThemeName;
    }
}
