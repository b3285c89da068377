/*
 * Reads the leading major, or major and minor, numbers from a dot-separated version string. Each
 * method returns whether it succeeded and leaves its outputs at 0 on failure.
 */
namespace Client.Common;

public static class VersionParser
{
    public static bool TryGetMajorVersion(string? version, out int majorVersion)
    {
        majorVersion = 0;
        if (string.IsNullOrEmpty(version))
        {
            return false;
        }

        var versionSplit = version.Split('.');
        // A string with no dot fails, so "7" returns false while "7.2" yields 7. Parts after the
        // first are not checked.
        if (versionSplit.Length > 1 && int.TryParse(versionSplit[0], out int major))
        {
            majorVersion = major;
            return true;
        }

        return false;
    }
    
    public static bool TryGetMajorMinorVersion(string? version, out int majorVersion, out int minorVersion)
    {
        majorVersion = 0;
        minorVersion = 0;
        if (string.IsNullOrEmpty(version)) { return false; }

        var versionSplit = version.Split('.');
        // Both leading parts must parse: "3.x.1" fails, while "3.10.2" gives 3 and 10.
        if (versionSplit.Length > 1 &&
            int.TryParse(versionSplit[0], out int major) &&
            int.TryParse(versionSplit[1], out int minor))
        {
            majorVersion = major;
            minorVersion = minor;
            return true;
        }

        return false;
    }
}
