/*
 * Immutable pair of an update check response and the available version string, both set once by
 * the constructor.
 */
namespace Client.Configuration.Server.Update.SystemUpdateStatus.Private;

internal class SystemUpdateCheckResult
{
    public SystemUpdateCheckResult(SystemUpdateCheckResponse availableUpdateCheckResponse, string availableVersion)
    {
        AvailableUpdateCheckResponse = availableUpdateCheckResponse;
        AvailableVersion = availableVersion;
    }

    public SystemUpdateCheckResponse AvailableUpdateCheckResponse { get; }

    public string AvailableVersion { get; }
}
