/*
 * Dark theme entry: it uses the Telvonex.Dark resource set and the dark icon, sorts at
 * ThemeOrder.Dark and is stored under the Dark key.
 */
using JetBrains.Annotations;

namespace Client.Themes.Private
{
    /// <summary>
    /// Telvonex Dark theme.
    /// </summary>
    [UsedImplicitly]
    internal class DarkTheme : ThemeBase
    {
        public override string IconTemplate => Svg.ConstantIconKeys.TelvonexDarkThemeIconTemplate;

        public override ThemeOrder Order => ThemeOrder.Dark;

        public override string ThemeResources { get; } = "Telvonex.Dark";

        /// <summary>
        /// The stored key Dark is also DarkYellowTheme's resource name.
        /// </summary>
        public override string RegKey { get; } = "Dark";

        public override string Name { get; } = Properties.Resources.DarkTheme_Name;
    }
}
