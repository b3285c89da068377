/*
 * Code-behind for the full-screen button view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Tabs.Main.FullScreen;

public partial class FullScreenButtonControl : UserControl
{
    public FullScreenButtonControl()
    {
        InitializeComponent();
    }
}
