/*
 * Exposes fixed resource key strings for the customize tab's header, content and progress styles,
 * so code and resource lookups use the same spelling.
 */
namespace Client.Configuration.CustomizeTab.Private.Themes
{
    public static class CustomizeTabControlStyles
    {
        public static string HeaderStyleKey
        {
            get { return "CustomizeTabHeaderStyleKey"; }
        }

        public static string ContentStyleKey
        {
            get { return "CustomizeTabContentStyleKey"; }
        }

        public static string ProgressStyleKey
        {
            get { return "CustomizeTabProgressStyleKey"; }
        }
    }
}
