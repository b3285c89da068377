/*
 * Equality for average bitrate settings in which null and disabled values all compare equal,
 * whatever their storage space, while enabled values must also match on storage space.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class AverageBitrateConfigurationComparer : IEqualityComparer<AverageBitrateConfiguration>
{
    public bool Equals(AverageBitrateConfiguration? x, AverageBitrateConfiguration? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        // Null counts as disabled, so null equals {IsEnabled=false, MaxStorageSpace=500}.
        var xIsNotEnabled = !(x?.IsEnabled ?? false);
        var yIsNotEnabled = !(y?.IsEnabled ?? false);
        if (xIsNotEnabled && yIsNotEnabled)
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return x.IsEnabled == y.IsEnabled &&
               x.MaxStorageSpace == y.MaxStorageSpace;
    }

    public int GetHashCode(AverageBitrateConfiguration? obj)
    {
        // Matches Equals: every value that Equals treats as disabled hashes to 0.
        if (obj == null || obj.IsEnabled != true)
        {
            return 0;
        }

        return HashCode.Combine(obj.IsEnabled, obj.MaxStorageSpace);
    }
}
