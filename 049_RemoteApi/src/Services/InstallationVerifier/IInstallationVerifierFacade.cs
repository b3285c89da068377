/*
 * Declares the calls that run installation verification tests on a server and read back how they
 * went. RunTestsAsync starts the tests, while GetStatusAsync, GetIsRunningAsync and GetReportAsync
 * read their state and result; two further calls count supported and total devices.
 */
using WindowsClientApi.Common.ServerManagement;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Services.InstallationVerifier
{
    [ServiceContract]
    public interface IInstallationVerifierFacade
    {
        Task RunTestsAsync(ServerIdDto serverId, CancellationToken ct);
        Task<InstallationVerifierEventArgs> GetStatusAsync(ServerIdDto serverId, CancellationToken ct);
        Task<InstallationVerifierReportDto> GetReportAsync(ServerIdDto serverId, CancellationToken ct);
        Task<bool> GetIsRunningAsync(ServerIdDto serverId);
        Task<int> GetSupportedDeviceCountAsync(ServerIdDto serverId, CancellationToken ct);
        Task<int> GetTotalDeviceCountAsync(ServerIdDto serverId, CancellationToken ct);
        Task<bool> HasMultipleNetworkInterfacesAsync(ServerIdDto serverId);
    }
}
