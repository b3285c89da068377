/*
 * WPF code-behind whose constructor only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace Client.WebBrowserTab
{
    public partial class WebBrowserTabView : UserControl
    {
        public WebBrowserTabView()
        {
            InitializeComponent();
        }
    }
}
