/*
 * Runs a log search on a server and turns its event-driven replies into one awaitable result.
 * SearchAsync starts the search, then creates a SearchSession and subscribes it to result and stop
 * events for that server. The session gathers result batches and completes the shared
 * TaskCompletionSource when the stop event arrives. Cancelling the caller's token asks the server
 * to cancel and then cancels that task, and a failure to start fails it with LogSearchException.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.DateTimePicker;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Logs.WorkspaceLog.Private
{
    [SingleInstance]
    public class LogSearchService : ILogSearchService
    {
        private readonly ILogFacade logFacade;
        private readonly IEventMessenger eventMessenger;
        private ServerId eventServerId;

        public LogSearchService(ILogFacade logFacade, IEventMessenger eventMessenger)
        {
            this.logFacade = logFacade;
            this.eventMessenger = eventMessenger;
            eventServerId = ServerId.Empty;
        }

        public async Task<LogAlarmResult> SearchAsync(ServerId serverId, DateTimeInterval searchInterval, CancellationToken ct)
        {
            // The server must be set and the interval's start must be strictly before its end.
            Parameter.Requires(serverId != ServerId.Empty);
            Parameter.Requires(searchInterval.StartDateTime < searchInterval.EndDateTime);

            // A new id for each call lets the session ignore events from other searches on the
            // same server.
            var sessionId = Guid.NewGuid();
			Log.Debug("sessionId is {0}", sessionId);
            var tcs = new TaskCompletionSource<LogAlarmResult>();

            // The start request gets CancellationToken.None, so the caller's token cannot abort
            // it; cancellation goes through CancelSearchAsync instead.
            var startSearchTask = logFacade.StartSearchAsync(serverId, searchInterval.StartDateTime, searchInterval.EndDateTime, sessionId, CancellationToken.None);
            var session = new SearchSession(tcs, ct, sessionId, serverId);
            eventServerId = serverId;
            eventMessenger.Subscribe<LogResultRemotingEventArgs>(session.AddToSearchResult, e => e.ServerId == serverId);
            eventMessenger.Subscribe<SearchStoppedRemotingEventArgs>(session.EndSearch, e => e.ServerId == serverId);
            try
            {
                await startSearchTask;
				Log.Info("Log start search complete");
                // Cancellation is hooked up only once the start succeeded; if ct is already
                // cancelled, Register runs the callback at once.
                ct.Register(()=>CancelSearchAsync(serverId, sessionId, tcs).FailOnFaulted());
            }
            catch(CommunicationException e)
            {
				Log.Warn("Unable to start search {0}", e.InnerException);
                // Failing the task lets the caller see LogSearchException rather than wait for a
                // stop event that will not come.
                tcs.TrySetException(new LogSearchException("Log search failed", e));
            }

            // Finishes when EndSearch sets the result, when cancellation marks it cancelled, or
            // when the start failed.
            var logAlarms = await tcs.Task;
            return logAlarms;
        }

        private async Task CancelSearchAsync(ServerId serverId, Guid sessionId, TaskCompletionSource<LogAlarmResult> tcs)
        {
            try
            {
                await logFacade.CancelSearchAsync(serverId, sessionId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
				Log.Info("Error occured when cancelling operation. Error=" + e.Message);
            }

			Log.Info("Log search cancellation completed.");
            // Cancels the task even when the server call failed, so the caller is not left
            // waiting; if EndSearch already completed it, this does nothing.
            tcs.TrySetCanceled();
        }
    }
}
