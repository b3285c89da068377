/*
 * Declares the license service contract, one server per call. It covers status reads, a change
 * subscription, state import, several URLs and a reachability check. Every method returns a Task
 * and takes a CancellationToken.
 */
namespace WindowsClientApi.Common.Licensing
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.Licensing.Dtos;
    using WindowsClientApi.Common.ServerManagement;

    [ServiceContract]
    public interface ILicenseManagementFacade
    {
        /// <summary>
        /// Status changes are handed to licenseResults rather than returned from the Task.
        /// </summary>
        Task SubscribeToLicenseChangesAsync(ServerIdDto serverId, IRemoteResults<LicenseStatusDto> licenseResults, bool useLongPoll, CancellationToken ct);

        Task<LicenseStatusDto> GetLicenseStatusAsync(ServerIdDto serverId, CancellationToken ct);

        Task ImportLicenseStateAsync(ServerIdDto serverId, string licenseState, CancellationToken ct);

        Task<Uri> RequestSystemManagementUrlAsync(ServerIdDto serverId, CancellationToken ct);

        Task<Uri> GetPingUrlAsync(ServerIdDto serverId, CancellationToken ct);

        Task<bool> CanServerContactLicenseSystemAsync(ServerIdDto serverId, CancellationToken ct);

        Task<Uri> GetLicensePortalUrlAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
