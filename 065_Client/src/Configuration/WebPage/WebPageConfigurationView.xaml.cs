/*
 * Code-behind for the web page configuration view; its constructor only loads the XAML content.
 */
using System.Windows.Controls;

namespace Client.Configuration.WebPage
{
    public partial class WebPageConfigurationView : UserControl
    {
        public WebPageConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
