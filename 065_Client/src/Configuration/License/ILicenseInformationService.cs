/*
 * Per-server license status contract that extends ILicenseStatusSubscriber. It offers a
 * synchronous status lookup, an async reachability check and a polling start, plus events for
 * changed statuses and for statuses removed by server id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Client.Common.LicenseHandling;

namespace Client.Configuration.License
{
    public interface ILicenseInformationService : ILicenseStatusSubscriber
    {
        event EventHandler<EventArgs<LicenseStatus>> LicenseStatusChanged;

        event EventHandler<EventArgs<ServerId>> LicenseStatusRemoved;

        Task<bool> CanContactLicenseSystemAsync(ServerId serverId, CancellationToken ct);

        LicenseStatus GetLicenseStatus(ServerId serverId);

        /// <summary>
        /// Takes a results sink for polled statuses and an error callback, alongside the
        /// cancellation token.
        /// </summary>
        Task StartLicenseStatusUpdatePollAsync(ServerId serverId, IResults<LicenseStatus> licenseStatusResults, Action<Exception> errorCallback, CancellationToken ct);
    }
}
