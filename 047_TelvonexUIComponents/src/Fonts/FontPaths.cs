/*
 * Builds pack URIs for font files in the Fonts folder of the Telvonex.UI.Components assembly; each
 * property builds a new string on every call.
 */
namespace Telvonex.UI.Components.Fonts;

public static class FontPaths
{
	public static string FluentRegular => GetFontPath("FluentSystemIcons-Regular.ttf");
	
	public static string FluentFilled => GetFontPath("FluentSystemIcons-Filled.ttf");
	
	public static string TelvonexFilled => GetFontPath("TelvonexSystemIcons-Filled.ttf");

	private static string GetFontPath(string fileName)
	{
		return $"pack://application:,,,/Telvonex.UI.Components;component/Fonts/{fileName}";
	}
}
