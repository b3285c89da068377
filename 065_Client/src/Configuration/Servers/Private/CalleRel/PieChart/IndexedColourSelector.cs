/*
 * Picks a pie-chart slice brush from the bindable Brushes array by cycling through it, and falls
 * back to black when no brushes are set.
 */
#region Using Directives

using System.Windows;
using System.Windows.Media;

#endregion

namespace Client.Configuration.Servers.Private.CalleRel.PieChart
{
  public class IndexedColourSelector : DependencyObject, IColorSelector
  {
    public static readonly DependencyProperty BrushesProperty = DependencyProperty.Register("Brushes",
      typeof (Brush[]), typeof (IndexedColourSelector),
      new UIPropertyMetadata(null));

    public Brush[] Brushes
    {
      get { return (Brush[]) GetValue(BrushesProperty); }
      set { SetValue(BrushesProperty, value); }
    }

    #region Implementation of IColorSelector

    public Brush SelectBrush(object item, int index)
    {
      if (Brushes == null || Brushes.Length == 0)
      {
        return System.Windows.Media.Brushes.Black;
      }

      // The index wraps with modulo, so three brushes and index 4 give Brushes[1].
      return Brushes[index%Brushes.Length];
    }

    #endregion
  }
}
