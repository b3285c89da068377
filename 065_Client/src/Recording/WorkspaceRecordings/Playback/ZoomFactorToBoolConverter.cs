/*
 * Turns a zoom factor into true when it is at most 1.0 and false above that; null or unset input
 * leaves the target unchanged, and conversion is one-way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Client.Recording.WorkspaceRecordings.Playback
{
	internal class ZoomFactorToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				return Binding.DoNothing;
			}
			if (value == DependencyProperty.UnsetValue)
			{
				return Binding.DoNothing;
			}
			return (double)value <= 1.0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
