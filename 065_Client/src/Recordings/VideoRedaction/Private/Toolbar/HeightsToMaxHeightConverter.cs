/*
 * Computes the height left for one element from a bound list of heights, for use in a WPF
 * multi-binding. The first value is the available maximum. Every non-null value, the first
 * included, is summed. An optional padding comes from the converter parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Client.Recordings.VideoRedaction.Private.Toolbar;

public class HeightsToMaxHeightConverter : IMultiValueConverter
{
	public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
	{
		// Unresolved or missing bindings leave the target unchanged rather than producing a
		// height.
		if (values is null || values.Length == 0 || values.Any(value => value == DependencyProperty.UnsetValue))
			return Binding.DoNothing;

		if (values[0] is not double unfilterMaxHeight || double.IsNaN(unfilterMaxHeight))
			return Binding.DoNothing;

		// Because the sum includes values[0], the result equals the first height minus the others
		// minus padding: [300, 50, 20] with padding "10" gives 600 - 370 - 10 = 220. Any non-null
		// value that is not a double makes Cast throw.
		var sumOfHeights = values.Where(v => v is not null).Cast<double>().Sum();
		if(double.IsNaN(sumOfHeights) )
			return Binding.DoNothing;

		switch (parameter)
		{
			case string stringPadding when double.TryParse(stringPadding, NumberStyles.Number, CultureInfo.InvariantCulture, out var padding)  && !double.IsNaN(padding):
				return Math.Max(0, unfilterMaxHeight + unfilterMaxHeight - sumOfHeights - padding);
			case double padding when !double.IsNaN(padding):
				return Math.Max(0, unfilterMaxHeight + unfilterMaxHeight - sumOfHeights - padding);
			// Without a usable padding the result is not clamped at zero and can be negative.
			default:
				return unfilterMaxHeight + unfilterMaxHeight - sumOfHeights;
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
