/*
 * Code-behind for the tooltip shown for an external-event result; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Recordings.ExternalEvents.Private
{
  /// <summary>
  /// Interaction logic for ExternalEventResultToolTipView.xaml
  /// </summary>
  public partial class ExternalEventResultToolTipView : UserControl
  {
    public ExternalEventResultToolTipView()
    {
      InitializeComponent();     
    }
  }
}
