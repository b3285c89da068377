/*
 * Wraps the assign-IP facade's search for free IP addresses in an awaitable call. The caller gets
 * a task of address strings that honours the given cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.AssignIp;


namespace Client.Management.AssignIP
{
    #region Internal classes

    internal class AssignIpAddressFacadeCaller
    {
        private readonly IRemoteCaller<IAssignIPAddressFacade> remoteCaller;

        public AssignIpAddressFacadeCaller(IRemoteCaller<IAssignIPAddressFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }

        public Task<IList<string>> FindFreeAddressesAsync(ServerId serverId, string ipAddressRange, int count, string subnetMask, CancellationToken ct)
        {
            // The ServerId is converted to the facade's ServerIdDto for the request, and the same
            // id is passed to OnServer. The token goes to both the facade call and CallAsync.
            return remoteCaller.CallAsync(facade => facade.SearchForAvailableIPAddressesAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId, ipAddressRange, count, subnetMask, ct), ct).OnServer(serverId);
        }
    }

    #endregion
}
