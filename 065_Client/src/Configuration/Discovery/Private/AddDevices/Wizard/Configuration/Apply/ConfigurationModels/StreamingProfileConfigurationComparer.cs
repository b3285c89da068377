/*
 * Value equality for streaming profiles, comparing encoding, resolution, compression, frame rate
 * and average bitrate settings, with the bitrate part delegated to its own comparer so disabled
 * bitrate settings never make two profiles differ.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class StreamingProfileConfigurationComparer : IEqualityComparer<StreamingProfileConfiguration>
{
    private static readonly AverageBitrateConfigurationComparer AverageBitrateComparer = new AverageBitrateConfigurationComparer();

    public bool Equals(StreamingProfileConfiguration? x, StreamingProfileConfiguration? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return Equals(x.Encoding, y.Encoding) &&
               Equals(x.Resolution, y.Resolution) &&
               x.Compression == y.Compression &&
               x.FrameRate == y.FrameRate &&
               AverageBitrateComparer.Equals(x.AverageBitrateConfiguration, y.AverageBitrateConfiguration);
    }

    public int GetHashCode(StreamingProfileConfiguration? obj)
    {
        if (obj == null)
        {
            return 0;
        }

        // Uses the bitrate comparer's hash, which is 0 for disabled or null settings, so profiles
        // that Equals calls equal also hash equally.
        return HashCode.Combine(obj.Encoding, obj.Resolution, obj.Compression, obj.FrameRate, AverageBitrateComparer.GetHashCode(obj.AverageBitrateConfiguration));
    }
}
