/*
 * Streaming profile settings where each value is optional: encoding, resolution, compression,
 * frame rate, average bitrate settings and zip stream strength.
 */
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class StreamingProfileConfiguration
{
    public VideoEncodingDto? Encoding { get; set; }

    public NumericImageResolutionDto? Resolution { get; set; }

    public int? Compression { get; set; }

    public int? FrameRate { get; set; }

    public AverageBitrateConfiguration? AverageBitrateConfiguration { get; set; }

    public ZipStreamStrength? ZipStreamStrength { get; set; }
}
