namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Windows.Data;

	/// <summary>
	/// A string converter that extends <see cref="StringFormatConverter"/> to support multi data bindings.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi", Justification = "FxCop wants Multi=>Multiple, however we inherit from IMultiValueConverter.")]
	public class StringFormatMultiConverter : IMultiValueConverter
	{
		/// <summary>
		/// Converts source values to a value for the binding target.
		/// </summary>
		/// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// With no values, the parameter is returned as is, so any placeholders stay
			// unformatted.
			if (values == null || values.Length == 0)
			{
				// The parameter must be a string, or null. Any other type makes this cast throw.
				return (string)parameter;
			}

			// The array is passed as the params argument, so {0}, {1}… map to the bindings in
			// order. For example, "{0} - {1}" with [a, b] gives "a - b".
			return string.Format(culture, (string)parameter, values);
		}

		/// <summary>
		/// If implemented in a derived class, converts a binding target value to the source binding values.
		/// </summary>
		/// <param name="value">The value that the binding target produces.</param>
		/// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// An array of values that have been converted from the target value back to the source values.
		/// </returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
