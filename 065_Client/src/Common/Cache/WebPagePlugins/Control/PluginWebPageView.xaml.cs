/*
 * Code-behind for the plugin web page view; it only loads its XAML.
 */
namespace Client.Common.Cache.WebPagePlugins.Control
{
    using System.Windows.Controls;

    public partial class PluginWebPageView : UserControl
    {
        public PluginWebPageView()
        {
            InitializeComponent();
        }
    }
}
