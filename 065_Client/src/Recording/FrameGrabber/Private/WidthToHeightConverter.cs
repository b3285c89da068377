namespace Client.Recording.FrameGrabber.Private
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;
	
	/// <summary>
	/// A class to convert between width and height expressed as doubles.
	/// </summary>
	public class WidthToHeightConverter : IValueConverter
	{
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unset, null or NaN widths give 0. Any other non-double value throws at the cast.
			if (value == DependencyProperty.UnsetValue || value == null || double.IsNaN((double)value))
			{
				return 0;
			}

			var width = ((double)value);
			// The height is derived for a 16:9 frame. For example, a width of 160 gives a height
			// of 90.
			return (((width * 9) / 16) );
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == DependencyProperty.UnsetValue || value == null || double.IsNaN((double)value))
			{
				return 0;
			}

			var height = ((double)value);
			// This is the inverse of Convert. For example, a height of 90 gives a width of 160.
			return ((height * 16) / 9);
		}
	}
}
