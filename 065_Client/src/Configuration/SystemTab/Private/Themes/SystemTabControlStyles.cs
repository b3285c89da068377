/*
 * Exposes fixed resource key strings for the system tab's header, second-level header, content and
 * progress styles, so styles are looked up by one shared name.
 */
namespace Client.Configuration.SystemTab.Private.Themes
{
    public static class SystemTabControlStyles
    {
        public static string HeaderStyleKey
        {
            get { return @"SystemTabHeaderStyleKey"; }
        }

        public static string SecondLevelHeaderStyleKey
        {
            get { return @"SystemTabSecondLevelHeaderStyleKey"; }
        }

        public static string ContentStyleKey
        {
            get { return @"SystemTabContentStyleKey"; }
        }

        public static string ProgressStyleKey
        {
            get { return @"SystemTabProgressStyleKey"; }
        }
    }
}
