using Telvonex.Core.Contracts;

namespace Client.Themes.Constants
{
	public static class ResourceNameHelper
	{
		/// <summary>
		/// Maps a theme resource name to a web page theme name, with two resource names for each
		/// result; any other name throws.
		/// </summary>
		public static string ToWebPageThemeNames(string resourceName)
		{
			switch (resourceName)
			{   //Use names as defined in client.theme.js
				case "Acs.Light":
					return "light";
				case "Telvonex.Dark":
					return "dark";
				case "Light":
					return "light";
				case "Dark":
					return "dark";
				default:
					throw Asserter.FailException("Unknown resource name: {0}", resourceName);
			}
		}

		/// <summary>
		/// Matches only the two dark resource names; every other name, including unknown ones,
		/// counts as light.
		/// </summary>
		public static bool IsDarkTheme(string resourceName)
		{   //Use theme resource names as defined in client.macros.less
			return resourceName == "Telvonex.Dark" || resourceName == "Dark";
		}
	}
}
