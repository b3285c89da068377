/*
 * Code-behind that only loads the XAML layout of the result tooltip.
 */
using System.Windows.Controls;

namespace Client.Recordings.SmartSearch.Private;

public partial class SmartSearchResultToolTipView : UserControl
{
    public SmartSearchResultToolTipView() => InitializeComponent();
}
