/*
 * Code-behind that only loads the XAML layout of the plugin web page configuration view.
 */
using System.Windows.Controls;

namespace Client.Configuration.WebPage
{
    /// <summary>
    /// Interaction logic for PluginWebPageConfigurationView.xaml
    /// </summary>
    public partial class PluginWebPageConfigurationView : UserControl
    {
        public PluginWebPageConfigurationView()
        {
            InitializeComponent();
        }
    }
}
