/*
 * Code-behind for the toggle button map item's XAML view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Client.Views.Map.Buttons
{
    /// <summary>
    /// Interaction logic for ToggleButtonMapItemView.xaml
    /// </summary>
    public partial class ToggleButtonMapItemView : UserControl
    {
        public ToggleButtonMapItemView()
        {
            InitializeComponent();
        }
    }
}
