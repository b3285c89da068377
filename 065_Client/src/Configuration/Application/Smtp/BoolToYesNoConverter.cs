/*
 * Turns a bool into the localized Yes or No text for a WPF binding, and turns that text back into
 * a bool. Null, a non-bool value or text matching neither string leaves the target untouched
 * through Binding.DoNothing.
 */
using System;
using System.Windows.Data;
using Client.Properties;

namespace Client.Configuration.Application.Smtp
{
	[ValueConversion(typeof(bool), typeof(string))]
	public class BoolToYesNoConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || !(value is bool))
				return Binding.DoNothing;

			return !(bool)value ? Resources.No : Resources.Yes;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is not string text)
				return Binding.DoNothing;

			if (text == Resources.Yes)
				return true;
			if (text == Resources.No)
				return false;

			return Binding.DoNothing;
		}
	}
}
