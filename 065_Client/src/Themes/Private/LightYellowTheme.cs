/*
 * Light theme entry flagged as new: it uses the Light resource set with the same light icon as
 * LightTheme, sorts at ThemeOrder.YellowLight and is stored under YellowLight.
 */
using JetBrains.Annotations;

namespace Client.Themes.Private
{
    /// <summary>
    /// Telvonex themes.
    /// </summary>
    [UsedImplicitly]
    internal class LightYellowTheme : ThemeBase
    {
        public override string IconTemplate => Svg.ConstantIconKeys.TelvonexLightThemeIconTemplate;

        public override ThemeOrder Order => ThemeOrder.YellowLight;

        public override bool IsNewTheme => true;

        /// <summary>
        /// ResourceNameHelper maps Light to the web page name light and does not count it as dark.
        /// </summary>
        public override string ThemeResources { get; } = "Light";

        public override string RegKey { get; } = "YellowLight";

        public override string Name { get; } = Properties.Resources.LightYellowThemeName;
    }
}
