/*
 * Multi-binding converter that turns two scroll heights into an opacity: 0.2 when they are equal,
 * otherwise 1.0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Client.Common.UI.Converters
{
	public class ScrollBarOpacityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Needs exactly two values, neither null nor unset; otherwise it returns
			// Binding.DoNothing so the target keeps its current opacity.
			if (values.Length != 2 || values.Any(value => value == null || value == DependencyProperty.UnsetValue))
			{
				return Binding.DoNothing;
			}

			var scrollableHeight = (double)values[0];
			var extentHeight = (double)values[1];

			if (scrollableHeight == extentHeight)
			{
				return 0.2;
			}

			return 1.0;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
