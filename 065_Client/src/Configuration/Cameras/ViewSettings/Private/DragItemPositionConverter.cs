namespace Client.Configuration.Cameras.ViewSettings.Private
{
  using System;
  using System.Linq;
  using System.Windows.Data;

  /// <summary>
  /// Value converter which calculates where the drag item cursor should be placed.
  /// </summary>
  public class DragItemPositionConverter : IMultiValueConverter
  {
    /// <inheritdoc />
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (values.Any(v => v == null) || values.Any(v => v == System.Windows.DependencyProperty.UnsetValue))
      {
        // We are missing input parameters to this converter.
        // Happens sometimes, which leads to flooding of our log files.
        // Seems unreproducible and does not effect user experience.
        // Bind to DoNothing, since we cannot generate extract a valid value.
        return Binding.DoNothing;
      }

      // Inputs are expected in order: position ratio, view finder width, drag item width. All must
      // be boxed doubles, or unboxing throws.
      var positionRatio = (double)values[0];

      // This is the width of the view finder. 
      var viewFinderWidth = (double)values[1];

      // This is the size of the twirl itself. The cursor needs to be placed in the middle of the twirl.
      var dragItemWidth = (double)values[2];

      // Centers the item on the ratio point. Example: ratio 0.5, width 200 and item 20 give 100 -
      // 10 = 90.
      var centerValue = (positionRatio * viewFinderWidth) - (dragItemWidth / 2);

      // The result is clamped to the range 0 to width - item. With the same numbers, ratio 1.0
      // gives 190, capped at 180. An item wider than the view finder always yields 0.
      var upperBounds = viewFinderWidth - dragItemWidth;

      // Restrict the value to be within the bounds.
      return Math.Max(0, Math.Min(centerValue, upperBounds));
    }

    /// <inheritdoc />
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
