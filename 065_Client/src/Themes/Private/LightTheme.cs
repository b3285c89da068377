/*
 * Light theme entry: it uses the Acs.Light resource set and the light icon, sorts at
 * ThemeOrder.Light and is stored under the Light key.
 */
using JetBrains.Annotations;

namespace Client.Themes.Private
{
    /// <summary>
    /// Telvonex Light theme.
    /// </summary>
    [UsedImplicitly]
    internal class LightTheme : ThemeBase
    {
        public override string IconTemplate => Svg.ConstantIconKeys.TelvonexLightThemeIconTemplate;

        public override ThemeOrder Order => ThemeOrder.Light;

        /// <summary>
        /// ResourceNameHelper maps Acs.Light to the web page name light and does not count it as
        /// dark.
        /// </summary>
        public override string ThemeResources { get; } = "Acs.Light";

        public override string RegKey { get; } = "Light";

        public override string Name { get; } = Properties.Resources.LightTheme_Name;
    }
}
