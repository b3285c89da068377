/*
 * Code-behind that only loads the XAML layout of the component web page view.
 */
using System.Windows.Controls;

namespace Client.Configuration.WebPage
{
    public partial class ComponentWebPageConfigurationView : UserControl
    {
        public ComponentWebPageConfigurationView()
        {
            InitializeComponent();
        }
    }
}
