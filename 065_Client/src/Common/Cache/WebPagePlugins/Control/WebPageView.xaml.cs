/*
 * Code-behind that only loads the view's XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Common.Cache.WebPagePlugins.Control
{
    public partial class WebPageView : UserControl
    {
        public WebPageView()
        {
            InitializeComponent();
        }
    }
}
