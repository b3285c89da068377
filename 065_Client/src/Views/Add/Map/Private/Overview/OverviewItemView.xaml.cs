/*
 * Code-behind that only loads the overview item view's XAML.
 */
namespace Client.Views.Add.Map.Private.Overview;

using System.Windows.Controls;

public partial class OverviewItemView : UserControl
{
    public OverviewItemView()
    {
        InitializeComponent();
    }
}
