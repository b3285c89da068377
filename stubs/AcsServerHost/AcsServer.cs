// Stand-in for the ACS server (003_AcsService + the missing Server.* core): the server side of the
// client's log-on (version, server information, session), of server events, of the alarm list and of the PTZ
// autotracking target.
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Remoting.Server;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.Versions;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;

namespace AcsServerHost
{
    /// <summary>
    /// One server: its id and name, its one user account, and the facades it serves.
    /// </summary>
    public sealed class AcsServer : IDisposable
    {
        private readonly RemotingHost host;

        public AcsServer(IPEndPoint endPoint, X509Certificate2 certificate, string serverName, Guid serverId, NetworkCredential account)
        {
            ServerId = serverId;
            Dto.ServerGuid = serverId;
            Events = new ServerEvents();
            Sessions = new SessionFacade(serverName, account.UserName, serverId);
            Alarms = new AlarmFacade(serverId);
            host = new RemotingHost(endPoint, certificate, caller => IsAccount(caller, account));
            host.Register<IVersionFacade>(new VersionFacade());
            host.Register<ISessionFacade>(Sessions);
            host.Register<IServerInformationFacade>(new ServerInformationFacade(serverName));
            host.Register<IEventSubscriptionFacade>(new EventSubscriptionFacade(Events));
            host.Register<IAlarmFacade>(Alarms);
            host.Register<IPtzAutotrackingFacade>(Autotracking);
        }

        public Guid ServerId { get; }

        public ServerEvents Events { get; }

        public SessionFacade Sessions { get; }

        public AlarmFacade Alarms { get; }

        public PtzAutotrackingFacade Autotracking { get; } = new PtzAutotrackingFacade();

        public int Port => host.Port;

        public void Start() => host.Start();

        public void Dispose() => host.Dispose();

        private static bool IsAccount(NetworkCredential caller, NetworkCredential account) =>
            string.Equals(caller.UserName, account.UserName, StringComparison.OrdinalIgnoreCase)
            && caller.Password == account.Password;
    }
}
