// Stand-in for the ACS server's session facade: opens a session for the account the remoting
// host accepted, and closes the caller's sessions on log-off.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Server;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.ServerManagement;

namespace AcsServerHost
{
    public sealed class SessionFacade : ISessionFacade
    {
        /// <summary>
        /// SID of the server's one local account (relative id 1001, the first user account).
        /// </summary>
        public const string AccountSid = "S-1-5-21-0-0-0-1001";

        private readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
        private readonly string serverName;
        private readonly string accountName;
        private readonly Guid serverId;

        public SessionFacade(string serverName, string accountName, Guid serverId)
        {
            this.serverName = serverName;
            this.accountName = accountName;
            this.serverId = serverId;
        }

        /// <summary>
        /// Number of open sessions.
        /// </summary>
        public int Count => sessions.Count;

        public Task<LogOnDto> LogOnAsync(Uri uri, ClientInformationDto clientInformation, CommunicationType communicationType, CancellationToken ct)
        {
            var sessionId = Guid.NewGuid().ToString("N");
            sessions[sessionId] = RemotingContext.Caller.UserName;
            Console.WriteLine($"Log-on: {RemotingContext.Caller.UserName} from {clientInformation?.MachineName} ({communicationType}), session {sessionId}");
            var logOn = new LogOnDto(sessionId, AccountSid, serverName) { ServerUtcTime = DateTime.UtcNow };
            // this server's id, not the process's Dto.ServerGuid: a test may run two servers in one process
            logOn.ChangeServerId(serverId);
            return Task.FromResult(logOn);
        }

        public Task LogOffAsync(ServerIdDto serverId, CancellationToken ct) => LogOffCaller();

        public Task LogOff2Async(Uri uri, CancellationToken ct) => LogOffCaller();

        private Task LogOffCaller()
        {
            foreach (var session in sessions.Where(s => s.Value == RemotingContext.Caller.UserName).ToList())
            {
                sessions.TryRemove(session.Key, out _);
                Console.WriteLine($"Log-off: {session.Value}, session {session.Key}");
            }

            return Task.CompletedTask;
        }
    }
}
