/*
 * Turns a masking effect into localized display text for WPF bindings, through an instance
 * converter or a static method that can be called directly.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recordings.VideoRedaction.Private.Toolbar;

using Resources = Properties.Resources;
using Telvonex.MediaEngine.Redaction.Data;
using MaskingEffect = WindowsClientApi.Video.Recording.MaskingEffect;

public class MaskingEffectEnumToStringConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Null or any other type becomes an empty string instead of throwing.
		if (value is not MaskingEffect maskingEffect)
			return string.Empty;
			
		return ToLocalizedString(maskingEffect);
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Enum values not listed here fall through to the generic "none" resource.
	/// </summary>
	public static string ToLocalizedString(MaskingEffect maskingEffect) => maskingEffect switch
	{
		MaskingEffect.Blur => Resources.BackgroundEnumToStringConverter_Clear,
		MaskingEffect.Clear => Resources.BackgroundEnumToStringConverter_Clear,
		MaskingEffect.Pixelated => Resources.BackgroundEnumToStringConverter_Pixelated,
		MaskingEffect.Black => Resources.BackgroundEnumToStringConverter_Black,
		_ => Resources.None
	};
}
