/*
 * Fixed light counterpart of the dark theme, returning set values for resources, registry key,
 * display name, icon and sort order.
 */
using Telvonex.Core.DependencyInjection;

namespace Client.Themes.Private
{    
    [SingleInstance]
    class YellowLightTheme : ThemeBase
    {
        /// <summary>
        /// NameHelper maps this name to "light" and reports it as not dark.
        /// </summary>
        public override string ThemeResources { get; } = "YellowLight";
        public override string RegistryKey { get; } = "Light";
        public override string DisplayName { get; } = Properties.Resources.LightTheme_Name;
        public override string IconTemplate
        {
            get { return Svg.ConstantIconKeys.TelvonexYellowLightThemeIconTemplate;  }
        }

        public override ThemeOrder Order
        {
            get { return ThemeOrder.Light; }
        }
    }
}
