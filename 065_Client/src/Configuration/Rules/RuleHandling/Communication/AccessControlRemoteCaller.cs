/*
 * Fetches access control doors and access points from a given server through a remote facade.
 * Communication failures and timeouts are logged as warnings and then turned into a single
 * AccessControlFetchException. Both methods follow the same pattern: the facade call is made with
 * no cancellation and routed to the requested server. Any other exception type passes through
 * unchanged.
 */
namespace Client.Configuration.Rules.RuleHandling.Communication
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.RemoteAsync;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    using WindowsClientApi.AccessControl;

    internal class AccessControlRemoteCaller : IAccessControlRemoteCaller
    {
        private readonly IRemoteCaller<IAccessControlFacade> remoteCaller;

        public AccessControlRemoteCaller(IRemoteCaller<IAccessControlFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }

        public async Task<IEnumerable<AccessControlDoorDto>> GetDoorsAsync(ServerId serverId)
        {
            try
            {
                // The serverId is passed to the facade method and is also used by OnServer to
                // route the call, so the query runs against that same server.
                return await this.remoteCaller.CallAsync(facade => facade.GetDoorsAsync(serverId, CancellationToken.None)).OnServer(serverId);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to get doors. {0}", ex);
                // The new exception is created without the original one as its inner exception, so
                // the failure details survive only in the log line above.
                throw new AccessControlFetchException();
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to get doors. {0}", ex);
                throw new AccessControlFetchException();
            }
        }

        public async Task<IEnumerable<AccessControlPointDto>> GetAccessPointsAsync(ServerId serverId)
        {
            try
            {
                return await this.remoteCaller.CallAsync(facade => facade.GetAccessPointsAsync(serverId, CancellationToken.None)).OnServer(serverId);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to get access points. {0}", ex);
                throw new AccessControlFetchException();
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to get access points. {0}", ex);
                throw new AccessControlFetchException();
            }
        }
    }
}
