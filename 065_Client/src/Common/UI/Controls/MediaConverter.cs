/*
 * Builds a streaming video profile DTO from a stream configuration model. Most values are copied,
 * but the frame rate is rounded up and the resolution string is parsed. Text of the form width x
 * height becomes a numeric DTO. Any other text is matched against named formats, and unknown names
 * are logged and replaced by CIF.
 */
namespace Client.Common.UI.Controls
{
    using Telvonex.Core.Logging;
    using Client.Configuration.Cameras.Record.Data;

    using System;

    /// <summary>
    /// A class that converts from the DO to a DTO.
    /// </summary>
    public static class MediaConverter
    {
        public static WindowsClientApi.Streaming.MediaStreaming.VideoProfileDto ToVideoProfileDto(StreamConfigurationModel source)
        {
            // The frame rate is rounded up, not truncated: 12.5 becomes 13 and 30.0 stays 30.
            return new WindowsClientApi.Streaming.MediaStreaming.VideoProfileDto(
                source.VideoEncoding.Value,
                (int)Math.Ceiling(source.TargetFrameRate.Value),
                ToImageResolutionDto(source.VideoResolution),
                source.VideoCompression.Value,
                source.ZipStream);
        }

        private static WindowsClientApi.Streaming.MediaStreaming.ImageResolutionDto ToImageResolutionDto(string resolutionText)
        {
            // A null resolution gives a null resolution DTO rather than the CIF fallback.
            if (resolutionText == null) return null;

            string[] resolutionTexts = resolutionText.Split('x');
            // Text counts as numeric only if it splits into exactly two parts that both parse as
            // unsigned integers. "640x480" gives 640 and 480. "4CIF" (one part) and "640X480"
            // (capital X, so no split) go to the name lookup.
            if (resolutionTexts.Length == 2 && uint.TryParse(resolutionTexts[0], out var widthValue) && uint.TryParse(resolutionTexts[1], out var heightValue))
            {
                // uint.TryParse accepts values above int.MaxValue, and for those Convert.ToInt32
                // throws OverflowException.
                return new WindowsClientApi.Streaming.MediaStreaming.NumericImageResolutionDto(Convert.ToInt32(widthValue), Convert.ToInt32(heightValue));
            }

            return ToTextImageResolutionDto(resolutionText);
        }

        private static WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto ToTextImageResolutionDto(string resolutionText)
        {
            // Names are compared case-sensitively, so "cif" or "d1" reach the default branch.
            switch (resolutionText)
            {
                case "QCIF":
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.QCIF);
                case "CIF":
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.CIF);
                case "2CIF":
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.TwoCIF);
                case "2CIFEXP":
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.TwoCIFEXP);
                case "4CIF":
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.FourCIF);
                case "D1":
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.D1);
                default:
                    // Any unrecognised name, including an empty string, is logged and mapped to
                    // CIF, so this path never returns null.
                    Log.Warn("Unsupported resolution text: {0}. Using default value CIF.", resolutionText);
                    return new WindowsClientApi.Streaming.MediaStreaming.TextImageResolutionDto(WindowsClientApi.Streaming.MediaStreaming.TextImageResolution.CIF);
            }
        }
    }
}
