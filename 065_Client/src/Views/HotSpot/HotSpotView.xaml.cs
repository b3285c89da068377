/*
 * WPF user control whose constructor loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace Client.Views.HotSpot;

public partial class HotSpotView : UserControl
{
    public HotSpotView()
    {
        this.InitializeComponent();
    }
}
