namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	/// <summary>
	/// A value converter implementation that can be used to vary the format string when converting a value to its string representation, based on an additional value.
	/// </summary>
	public class SpecialStringFormatConverter : IMultiValueConverter
	{
		#region Public Methods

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
			// Exactly five bindings are expected: the value, two flags, and two format strings.
			// Any other count leaves the target untouched.
			if (values == null || values.Length != 5)
			{
				return Binding.DoNothing;
			}

			// Every type is checked before casting, so unset or mismatched binding values fall
			// through to DoNothing instead of throwing.
			if (values[0] != null && values[1] is bool && values[2] is bool && values[3] != null && values[3] is string && values[4] != null && values[4] is string)
			{
				var threeMonths = (bool)values[1];
				var aMonthOrMore = (bool)values[2];

				// With the first flag set and the second clear, the first format string is used.
				// For example, "{0} days" with 30 gives "30 days".
				if (threeMonths && !aMonthOrMore)
				{
					return string.Format(culture, (string)values[3], values[0]);
				}

				// With both flags set, the second format string is used.
				if (threeMonths && aMonthOrMore)
				{
					return string.Format(culture, (string)values[4], values[0]);
				}
			}

			// When the first flag is false, no text is produced and the target keeps its previous
			// value.
			return Binding.DoNothing;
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

		#endregion
	}
}
