/*
 * Forwards audit log entries that a user triggered to one server's log facade. The entries are
 * converted to DTOs and the call is sent through the injected remote caller to the server it
 * names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LogHandling;

namespace Client.Common.AuditLogging.Private
{
    internal class LogFacadeRemoteCaller : ILogFacadeRemoteCaller
    {
        private readonly IRemoteCaller<ILogFacade> logFacadeRemoteCaller;

        public LogFacadeRemoteCaller(IRemoteCaller<ILogFacade> logFacadeRemoteCaller)
        {
            this.logFacadeRemoteCaller = logFacadeRemoteCaller;
        }

        /// <summary>
        /// The same serverId goes into the facade call and into OnServer, so the entries are sent
        /// to that server and tagged with it; the conversion runs inside the lambda, when the call
        /// is made.
        /// </summary>
        public async Task AddUserTriggedEntriesAsync(IList<AddLogObject> entries, ServerId serverId)
        {
            await logFacadeRemoteCaller.CallAsync((f => f.AddUserTriggedEntriesAsync(serverId, Convert.ToDto(entries)))).OnServer(serverId);
        }
    }
}
