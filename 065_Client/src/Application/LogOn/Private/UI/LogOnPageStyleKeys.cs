/*
 * Returns the style key strings for the log on page heading and subheading.
 */
namespace Client.Application.LogOn.Private.UI
{
	public static class LogOnPageStyleKeys
	{
		public static string HeadingStyleKey { get { return "HeadingStyle"; } }

		public static string SubHeadingStyleKey { get { return "SubHeadingStyle"; } }
	}
}
