/*
 * Fixed pack URIs for the library's brush and style dictionaries and its light and dark brush
 * sets; ThemeSelectorService builds its built-in themes from LightUri and DarkUri.
 */
using System;

namespace Telvonex.UI.Components;

internal static class ResourcePath
{
	public static readonly Uri BrushesUri = new("pack://application:,,,/Telvonex.UI.Components;component/Brushes.xaml");

	public static readonly Uri StylesUri = new("pack://application:,,,/Telvonex.UI.Components;component/Styles.xaml");

	public static readonly Uri LightUri = new("pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Light.xaml");

	public static readonly Uri DarkUri = new("pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Dark.xaml");
}
