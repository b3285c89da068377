namespace Setup.SendTelemetry.Information;

using System;

internal static class VersionEnvironment
{
    /// <summary>
    /// Developer builds carry major version 0, test builds a revision (4th part) above 0, released builds
    /// neither; text that isn't a version gives Unknown.
    /// </summary>
    public static Environments GetEnvironmentFromVersion(string version)
    {
        if (!Version.TryParse(version, out Version parsed))
        {
            return Environments.Unknown;
        }

        if (parsed.Major == 0)
        {
            return Environments.Development;
        }

        return parsed.Revision > 0 ? Environments.Testing : Environments.Production;
    }
}
