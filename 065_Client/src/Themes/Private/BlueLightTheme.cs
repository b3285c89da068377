/*
 * Light theme, marked SingleInstance for dependency injection, that supplies the BlueLight
 * resource set and the registry key Light, and takes the Light slot in theme order.
 */
using Telvonex.Core.DependencyInjection;
using Client.Themes.Svg;

namespace Client.Themes.Private;

[SingleInstance]
internal class BlueLightTheme : ThemeBase
{
    public override string IconTemplate => ConstantIconKeys.TelvonexBlueLightThemeIconTemplate;
    public override ThemeOrder Order => ThemeOrder.Light;
    public override string ThemeResources { get; } = "BlueLight";

    public override string RegistryKey { get; } = "Light";

    public override string DisplayName { get; } = Properties.Resources.LightTheme_Name;
}
