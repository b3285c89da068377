/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML markup.
 */
using System.Windows.Controls;

namespace Client.PluginWebTab;

public partial class PluginWebTabView : UserControl
{
    public PluginWebTabView()
    {
        InitializeComponent();
    }
}
