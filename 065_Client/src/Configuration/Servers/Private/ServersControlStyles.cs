/*
 * Returns fixed resource-key strings for the servers control's styles, so that code and resource
 * lookups use the same names.
 */
namespace Client.Configuration.Servers.Private
{
    public static class ServersControlStyles
    {
        public static string HeaderStyleKey
        {
            get
            {
                return "ServersHeaderStyleKey";
            }
        }

        public static string ContentStyleKey
        {
            get
            {
                return "ServersContentStyleKey";
            }
        }

        public static string ButtonPanelStyleKey
        {
            get
            {
                return "ServersButtonPanelStyleKey";
            }
        }

        public static string SearchControlStyleKey
        {
            get
            {
                return "ServersSearchControlStyleKey";
            }
        }

        public static string ListViewStyleKey
        {
            get
            {
                return "ServersListViewStyleKey";
            }
        }

        /// <summary>
        /// Unlike the other five keys, this one carries no Servers prefix. Changing any string here
        /// breaks every lookup that still uses the old key.
        /// </summary>
        public static string ProgressStyleKey
        {
            get
            {
                return "ProgressStyleKey";
            }
        }
    }
}
