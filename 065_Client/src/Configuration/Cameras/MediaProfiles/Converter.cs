/*
 * Converts media-profile DTOs from the streaming API into client view models and value objects,
 * and maps a few settings flags in both directions. ConvertToMediaProfileContainer builds up to
 * three MediaProfileViewModel instances, one per quality level, through the private
 * ConvertToMediaProfileViewModel. That helper uses ToImageResolution,
 * VideoEncodingDtoExtension.ToDisplayString and ToCompressionText. ToFrameRateText is also used by
 * MediaProfileContainer and MediaProfileViewModel, so the frame-rate label looks the same
 * everywhere. Each conversion that meets an unknown subtype or enum value throws
 * InvalidOperationException instead of guessing.
 */
using System;
using System.Globalization;
using Telvonex.MediaStreaming;
using Client.Configuration.Cameras.MediaProfiles.Private;
using Client.Views.Settings.LiveViewSettings;
using WindowsClientApi.Streaming.MediaStreaming;
using TextImageResolution = Client.Configuration.Cameras.MediaProfiles.Private.TextImageResolution;

namespace Client.Configuration.Cameras.MediaProfiles;

internal static class Converter
{
    /// <summary>
    /// A null DTO still yields a container, with all three levels null. A level is converted only
    /// when its profile DTO and its VideoEncoderToken are present. Even then it may stay null if
    /// the helper finds no video encoding.
    /// </summary>
    public static MediaProfileContainer ConvertToMediaProfileContainer(MediaProfileConfigurationsDto? dto)
    {
        if (dto is null)
        {
            return new MediaProfileContainer(null, null, null);
        }

        MediaProfileViewModel? high = null;
        if (dto.HighCameraMediaProfileDto?.VideoEncoderToken is not null)
        {
            high = ConvertToMediaProfileViewModel(QualityLevel.High, dto.HighCameraMediaProfileDto);
        }

        MediaProfileViewModel? medium = null;
        if (dto.MediumCameraMediaProfileDto?.VideoEncoderToken is not null)
        {
            medium = ConvertToMediaProfileViewModel(QualityLevel.Medium, dto.MediumCameraMediaProfileDto);
        }

        MediaProfileViewModel? low = null;
        if (dto.LowCameraMediaProfileDto?.VideoEncoderToken is not null)
        {
            low = ConvertToMediaProfileViewModel(QualityLevel.Low, dto.LowCameraMediaProfileDto);
        }

        return new MediaProfileContainer(high, medium, low);
    }

    /// <summary>
    /// Zero or negative rates give an empty string. Otherwise the value is formatted with invariant
    /// culture, so 25 becomes "25 fps" and 12.5 becomes "12.5 fps".
    /// </summary>
    public static string ToFrameRateText(double frameRate) =>
        frameRate <= 0 ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0} fps", frameRate);

    /// <summary>
    /// Returns null for a null DTO; otherwise copies the four settings field by field.
    /// </summary>
    public static LiveViewSettings? ConvertToLiveViewSettings(LiveViewSettingsDto? dto)
    {
        if (dto is null)
        {
            return null;
        }

        return new LiveViewSettings
        {
            BufferDuration = dto.BufferDuration,
            ShowAutotrackingObjects = dto.ShowAutotrackingObjects,
            ShowAutotrackingZones = dto.ShowAutotrackingZones,
            Version = dto.Version,
        };
    }

    /// <summary>
    /// Maps a three-state flag: null gives NotApplicable, true gives EfficientStorageZip and false
    /// gives FastAccessZip.
    /// </summary>
    public static ZipStreamProfileName ToZipStreamProfileNameFromBool(this bool? optimizedForStorage)
    {
        if (!optimizedForStorage.HasValue)
        {
            return ZipStreamProfileName.NotApplicable;
        }

        return optimizedForStorage.Value ? ZipStreamProfileName.EfficientStorageZip : ZipStreamProfileName.FastAccessZip;
    }

    /// <summary>
    /// Inverse of ToZipStreamProfileNameFromBool. NotApplicable, or any other value, maps back to
    /// null, so the two conversions round-trip.
    /// </summary>
    public static bool? ToBoolFromZipStreamProfileName(this ZipStreamProfileName zipStreamProfileName)
    {
        return zipStreamProfileName switch
        {
            ZipStreamProfileName.FastAccessZip => false,
            ZipStreamProfileName.EfficientStorageZip => true,
            _ => null
        };
    }

    /// <summary>
    /// Null and Off mean no overlay, and both live modes mean an overlay is shown. Any other enum
    /// value throws, so a new mode must be added here.
    /// </summary>
    public static bool ToBoolFromRemovableOverlayMode(RemovableOverlayMode? removableOverlayMode)
    {
        return removableOverlayMode switch
        {
            null or RemovableOverlayMode.Off => false,
            RemovableOverlayMode.LiveAndRecorded or RemovableOverlayMode.LiveOnly => true,
            _ => throw new InvalidOperationException($"Unsupported {nameof(RemovableOverlayMode)}: {removableOverlayMode}")
        };
    }

    /// <summary>
    /// Only the numeric and text DTO subtypes are supported. A null argument matches neither
    /// pattern and ends in the exception below.
    /// </summary>
    public static ImageResolution ToImageResolution(this ImageResolutionDto imageResolutionDto)
    {
        if (imageResolutionDto is NumericImageResolutionDto numericImageResolutionDto)
        {
            return new NumericImageResolution(numericImageResolutionDto.Width, numericImageResolutionDto.Height);
        }

        if (imageResolutionDto is TextImageResolutionDto textImageResolutionDto)
        {
            return new TextImageResolution(textImageResolutionDto.Value);
        }

        throw new InvalidOperationException($"Unsupported image resolution: {imageResolutionDto}");
    }

    /// <summary>
    /// Mirror of ToImageResolution, so a resolution converted one way can be converted back into
    /// the matching DTO subtype.
    /// </summary>
    public static ImageResolutionDto ToImageResolutionDto(this ImageResolution imageResolution)
    {
        if (imageResolution is NumericImageResolution numericImageResolution)
        {
            return new NumericImageResolutionDto(numericImageResolution.Width, numericImageResolution.Height);
        }

        if (imageResolution is TextImageResolution textImageResolution)
        {
            return new TextImageResolutionDto(textImageResolution.Value);
        }

        throw new InvalidOperationException($"Unsupported image resolution: {imageResolution}");
    }

    /// <summary>
    /// Fills a view model for one quality level. Returns null when the video profile or its
    /// encoding is missing, so a profile with a token but no encoding leaves that level empty.
    /// </summary>
    private static MediaProfileViewModel? ConvertToMediaProfileViewModel(
        QualityLevel qualityLevel,
        CameraMediaProfileDto dto)
    {
        if (dto.VideoProfile?.Encoding is null)
        {
            return null;
        }

        // DisplayEncoding is true for every encoding except H264.
        MediaProfileViewModel viewModel = new()
        {
            QualityLevel = qualityLevel,
            FrameRate = dto.VideoProfile.FrameRate,
            Resolution = Converter.ToImageResolution(dto.VideoProfile.Resolution),
            Encoding = dto.VideoProfile.Encoding.ToDisplayString(),
            Compression = ToCompressionText(dto.VideoProfile.Compression),
            DisplayEncoding = dto.VideoProfile.Encoding != VideoEncodingDto.H264,
            StreamParameters = dto.StreamParameters
        };
        return viewModel;
    }

    /// <summary>
    /// Produces the localized compression tooltip label, a colon and the number, for example
    /// "&lt;label&gt;: 30".
    /// </summary>
    private static string ToCompressionText(int compression)
    {
        return string.Format(
            CultureInfo.InvariantCulture,
            "{0}: {1}",
            Client.Properties.Resources.MediaProfilesDialog_MediaProfileCompressionToolTip,
            compression);
    }
}
