/*
 * Turns a camera media profile DTO into the view model that displays it. Frame rate and
 * compression become display text formatted with the invariant culture. DisplayEncoding is set
 * false for H265.
 */
using System;
using System.Text;
using Client.Configuration.Cameras.MediaProfiles.Private.UI;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private
{
	internal static class Converter
	{
		internal static MediaProfileViewModel ConvertToMediaProfileViewModel(CameraMediaProfileDto dto)
		{
			// No view model is made when the video profile is missing or its encoding is absent or
			// Unknown, and callers get null.
			if (dto.VideoProfile?.Encoding == null || dto.VideoProfile?.Encoding == VideoEncodingDto.Unknown)
				return null;

			return new MediaProfileViewModel()
			{
				FrameRate = ToFrameRateText(dto.VideoProfile.FrameRate),
				Resolution = dto.VideoProfile.Resolution?.ToString(),
				Encoding = dto.VideoProfile.Encoding.ToDisplayString(),
				Compression = ToCompressionText(dto.VideoProfile.Compression),
				DisplayEncoding = dto.VideoProfile.Encoding != VideoEncodingDto.H265
			};
		}

		private static string ToFrameRateText(double frameRate)
		{
			// The invariant culture keeps the decimal point fixed, so 12.5 gives "12.5 fps" on any
			// locale.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} fps", frameRate);
		}

		private static string ToCompressionText(int compression)
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", Resources.MediaProfilesDialog_MediaProfileCompressionToolTip, compression);
		}
	}
}
