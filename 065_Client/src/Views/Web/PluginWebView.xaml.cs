/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML markup.
 */
using System.Windows.Controls;

namespace Client.Views.Web;

public partial class PluginWebView : UserControl
{
    public PluginWebView()
    {
        InitializeComponent();
    }
}
