/*
 * Converts a MaskBackground value into its localized display text for one-way bindings. Values of
 * any other type become an empty string, and converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Recordings.VideoRedaction.Private.Toolbar
{
	public class BackgroundEnumToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			MaskBackground enumValue;
			if (value is MaskBackground)
			{
				enumValue = (MaskBackground)value;
			}
			else
			{
				return string.Empty;
			}

			return ToLocalizedString(enumValue);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Static so it can be used outside bindings. Blur shows the Pixelated resource text, and
		/// values not listed fall back to the None text.
		/// </summary>
		public static string ToLocalizedString(MaskBackground maskBackground)
		{
			switch (maskBackground)
			{
				case MaskBackground.None:
                    return Properties.Resources.BackgroundEnumToStringConverter_None;
                case MaskBackground.Clear:
					return Properties.Resources.BackgroundEnumToStringConverter_Clear;
                case MaskBackground.Blur:
					return Properties.Resources.BackgroundEnumToStringConverter_Pixelated;
				case MaskBackground.Black:
					return Properties.Resources.BackgroundEnumToStringConverter_Black;
                default:
                    return Properties.Resources.BackgroundEnumToStringConverter_None;
            }
		}
	}
}
