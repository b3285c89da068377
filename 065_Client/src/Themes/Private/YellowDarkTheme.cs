/*
 * Fixed dark theme whose resource name, registry key, display name, icon and sort order are set
 * values that no code in this class changes.
 */
using Telvonex.Core.DependencyInjection;

namespace Client.Themes.Private
{    
    [SingleInstance]
    class YellowDarkTheme : ThemeBase
    {
        /// <summary>
        /// The name NameHelper maps to "dark" and reports as the dark theme.
        /// </summary>
        public override string ThemeResources { get; } = "YellowDark";
        public override string RegistryKey { get; } = "Dark";
        public override string DisplayName { get; } = Properties.Resources.DarkTheme_Name;
        public override string IconTemplate
        {
            get { return Svg.ConstantIconKeys.TelvonexYellowDarkThemeIconTemplate; }
        }

        public override ThemeOrder Order
        {
            get { return ThemeOrder.Dark; }
        }
    }
}
