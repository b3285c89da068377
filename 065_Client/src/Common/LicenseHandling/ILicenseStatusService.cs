using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using WindowsClientApi.Common;

namespace Client.Common.LicenseHandling
{
    /// <summary>
    /// Per-server license status: one-off reads, subscriptions that feed results as they arrive,
    /// and importing a license state file.
    /// </summary>
    public interface ILicenseStatusService
    {
        /// <summary>
        /// useLongPoll selects long polling for the subscription; the results sink receives each
        /// status until the token is cancelled.
        /// </summary>
        Task SubscribeToLicenseChangesAsync(ServerId serverId,IResults<LicenseStatus> licenseStatusResults, bool useLongPoll, CancellationToken ct);

        /// <summary>
        /// Gets license status for server.
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Awaitable task to get license status for server.</returns>
        Task<LicenseStatus> GetLicenseStatusAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Imports license state and start monitoring.
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <param name="licenseStateFileContents">License state file contents.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Awaitable task to import license state.</returns>
        Task ImportLicenseStateAsync(ServerId serverId, string licenseStateFileContents, CancellationToken ct);
    }
}
