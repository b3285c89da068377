/*
 * Dark theme, marked SingleInstance for dependency injection, that supplies the BlueDark resource
 * set and the registry key Dark, and takes the Dark slot in theme order.
 */
using Telvonex.Core.DependencyInjection;
using Client.Themes.Svg;

namespace Client.Themes.Private;

[SingleInstance]
internal class BlueDarkTheme : ThemeBase
{
    public override string IconTemplate => ConstantIconKeys.TelvonexBlueDarkThemeIconTemplate;
    public override ThemeOrder Order => ThemeOrder.Dark;
    public override string ThemeResources { get; } = "BlueDark";

    public override string RegistryKey { get; } = "Dark";

    public override string DisplayName { get; } = Properties.Resources.DarkTheme_Name;
}
