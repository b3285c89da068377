namespace ServiceControl.UI.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Converts a boolean true/false value into a Visibility enumeration value of 
    /// either Visible (value is true) or Collapsed (value is false)
    /// </summary>
    /// <remarks>
    /// ConvertBack is not supported and throws a NotSupportedException.
    /// </remarks>
    internal class BooleanToVisibilityConverter : MarkupExtension, IValueConverter
	{
		#region IValueConverter implementation

		/// <summary>
		/// Null and unset values leave the target unchanged instead of forcing a visibility.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
                return Binding.DoNothing;
			}
			else
			{
                if (value == DependencyProperty.UnsetValue)
                {
                    return Binding.DoNothing;
                }

				Visibility visible = Visibility.Visible;
				Visibility collapsed = Visibility.Collapsed;

				// The parameter "hidden" (any case) makes false map to Hidden instead of
				// Collapsed, so layout space is kept.
				if (parameter != null && String.Compare(parameter as string, "hidden", true, culture) == 0)
				{
					collapsed = Visibility.Hidden;
				}

				// Any non-null value that is not a bool throws here.
				return (bool)value == true ? visible : collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region IMarkupExtension implementation

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}

		#endregion
	}
}
