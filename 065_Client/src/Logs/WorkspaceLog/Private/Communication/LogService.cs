using System;

using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;

using WindowsClientApi.Common.Logging;

namespace Client.Logs.WorkspaceLog.Private.Communication
{
    /// <summary>
    /// Relays log entries, log search results and search-stopped notices for one server; the
    /// messenger subscriptions filter on that server's id, so each instance only raises events
    /// meant for it.
    /// </summary>
    public class LogService : ServiceBase
    {        
        private readonly ServerId serverId;        

        /// <summary>
        /// The empty default delegate means the event is never null, so the On methods can raise it
        /// without a null check even when nobody has subscribed.
        /// </summary>
        public event EventHandler<LogEntryDtoEventArgs> LogEntryEvent = delegate 
        {
        };

        public event EventHandler<LogResultRemotingEventArgs> LogSearchResult = delegate 
        {
        };

        public event EventHandler<SearchStoppedRemotingEventArgs> LogSearchStopped = delegate 
        {
        };

        public LogService(IRemoteServer remoteServer, IEventMessenger eventMessenger)
            : base(remoteServer)
        {            
            // The server id is captured once so the subscription filters and the debug lines all
            // compare against the same value.
            serverId = remoteServer.ServerId;

            eventMessenger.Subscribe<LogEntryDtoEventArgs>(
                OnLogEntryEvent,
                e => e.ServerId == serverId);

            eventMessenger.Subscribe<LogResultRemotingEventArgs>(
                OnLogSearchResult,
                e => e.ServerId == serverId);

            eventMessenger.Subscribe<SearchStoppedRemotingEventArgs>(
                OnLogSearchStopped,
                e => e.ServerId == serverId);
        }

        /// <summary>
        /// Only builds the task; nothing is sent to the server until the caller runs it.
        /// </summary>
        public LogSearchTask CreateSearchTask(DateTime start, DateTime end, Guid sessionId)
        {
            return new LogSearchTask(RemoteServer, start, end, sessionId);
        }

        public CancelLogSearchTask CreateCancelSearchTask(Guid sessionId)
        {
            return new CancelLogSearchTask(RemoteServer, sessionId);
        }

        protected virtual void OnLogEntryEvent(LogEntryDtoEventArgs e)
        {
            Log.Debug("OnLogEntryEvent - " + serverId);

            LogEntryEvent(this, e);
        }

        protected virtual void OnLogSearchResult(LogResultRemotingEventArgs e)
        {
            Log.Debug("OnLogSearchResult - " + serverId);

            LogSearchResult(this, e);
        }

        protected virtual void OnLogSearchStopped(SearchStoppedRemotingEventArgs e)
        {
            Log.Debug("OnLogSearchStopped - " + serverId);

            LogSearchStopped(this, e);
        }
    }
}
