/*
 * Turns a tree item's nesting level into a horizontal offset for one-way bindings; ConvertBack
 * always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Common.UI.Converters
{
	public class TreeItemIndentationConverter : IValueConverter
	{
		private const double IndentationStep = 19.0;

		public bool IsNegated { get; set; }

		public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
		{
			// Null or non-integer input counts as level 0. Example: level 3 gives 3 × 19 = 57, or
			// -57 when IsNegated is set.
			var indentationLevel = (value is Int32) ? (Int32)value : 0;

			var result = indentationLevel * IndentationStep;

			return IsNegated ? -result : result;
		}

		public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
