/*
 * Code-behind for the navigation tab; it only loads the layout defined in XAML.
 */
namespace Client.Views.Navigation.Tab;

using System.Windows.Controls;

public partial class NavigationTabView : UserControl
{
    public NavigationTabView()
    {
        InitializeComponent();
    }
}
