/*
 * Returns fixed resource-key strings for the configuration list box and content styles.
 */
namespace Client.Configuration.Workspace.Private
{
    internal static class ConfigurationControlStyles
    {
        public static string ListBoxStyleKey
        {
            get { return "ConfigurationListBoxStyleKey"; }
        }

        public static string ContentStyleKey
        {
            get { return "ConfigurationContentStyleKey"; }
        }
    }
}
