/*
 * Runs installation verification tests on a server and queries their state: cached results,
 * whether a run is active, the report, supported and total device counts, and whether the server
 * has more than one network interface. Every call takes the ServerId it applies to.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.InstallationVerifier;

namespace Client.Application.InstallationVerifier;

public interface IInstallationVerifierService
{
    Task StartTestsAsync(ServerId serverId, CancellationToken ct);

    Task<InstallationVerifierEventArgs> GetCachedTestInfoAsync(ServerId serverId);

    Task<bool> GetIsRunningAsync(ServerId serverId);

    Task<InstallationVerifierReportDto> GetReportAsync(ServerId serverId);

    Task<int> GetSupportedDeviceCountAsync(ServerId serverId);

    Task<int> GetTotalDeviceCountAsync(ServerId serverId);

    Task<bool> HasMultipleNetworkInterfacesAsync(ServerId serverId);
}
