using Telvonex.ClientCommunication.Servers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Configuration.License
{
    /// <summary>
    /// License management calls that go through a server.
    /// </summary>
    public interface IClientLicenseManagementService
    {
        /// <summary>
        /// Asks the server for the address of system management.
        /// </summary>
        Task<Uri> RequestSystemManagementUrlAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        /// True when the server can reach the license system.
        /// </summary>
        Task<bool> CanServerContactLicenseSystemAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        /// True when this client can reach the license system (address asked from the server).
        /// </summary>
        Task<bool> CanClientContactLicenseSystemAsync(ServerId serverId, CancellationToken ct);

        Task<Uri> GetLicensePortalUrlAsync(ServerId serverId, CancellationToken ct);
    }
}
