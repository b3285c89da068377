/*
 * Keeps two collections of audit log entries for the client: a live list fed by log-entry messages
 * from the event messenger, and a search list rebuilt by querying servers over a time interval.
 * Start subscribes the message handler and Stop removes it, both only when the NewClientStructure
 * feature is on, so the live list grows only between those calls. Each incoming audit entry is
 * converted to a LogModel, put at the front of the live list and announced through AuditLogAdded.
 * Entries beyond the cap are trimmed from the end and announced through AuditLogRemoved.
 * SearchAsync gathers DTOs from one or many servers, keeps only audit entries and replaces the
 * search list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using CA.Core.Remoting;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.Private;
using Client.Logs.WorkspaceLog;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.AuditLogTab
{
    [SingleInstance]
    public class AuditLogService : IAuditLogService
    {
        /// <summary>
        /// Cap on the live list; once an insert pushes the count past 1000, the oldest entries are
        /// dropped until it is 1000 again.
        /// </summary>
        private const int MaxLogEntries = 1000;

        private readonly IEventMessenger eventMessenger;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ILogFacade logFacade;
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Newest-first: entries are inserted at index 0, so the oldest entry is the last one.
        /// </summary>
        private readonly IList<LogModel> liveAuditLogs;
        /// <summary>
        /// Reassigned wholesale by each successful search rather than cleared, so a failed or
        /// canceled search leaves the previous results in place.
        /// </summary>
        private IList<LogModel> searchAuditLogs;

        public AuditLogService(
            IEventMessenger eventMessenger,
            IDevelopmentFeatures developmentFeatures,
            ILogFacade logFacade,
            IServerInformationService serverInformationService)
        {
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            this.logFacade = logFacade;
            this.serverInformationService = serverInformationService;

            liveAuditLogs = new List<LogModel>();
            searchAuditLogs = new List<LogModel>();
        }

        public event EventHandler<LogEventArgs> AuditLogAdded;
        public event EventHandler<LogEventArgs> AuditLogRemoved;

        public IList<LogModel> GetLiveAuditLogList()
        {
            // Returns the live list itself, not a copy, so callers see later inserts and trims;
            // AuditLogAdded and AuditLogRemoved report those changes.
            return liveAuditLogs;
        }
        public async Task SearchAsync(DateTimeInterval searchInterval, CancellationToken ct)
        {
            // Precondition: the interval's start must be strictly before its end, so equal times
            // are rejected too.
            Parameter.Requires(
                searchInterval.StartDateTime < searchInterval.EndDateTime);

            // Using List instead of ConcurrentBag because of order guarantees
            var logs = new List<LogObjectDto>();

            try
            {
                if (developmentFeatures.SystemServer)
                {
                    // Use the method for One server when feature SystemServer is on
                    // since we only have one server connection.
                    var remoteResult = new RemoteResults<IList<LogObjectDto>>(logObjects =>
                    {
                        lock (logs)
                        {
                            logs.AddRange(logObjects);
                        }
                    });
                    await logFacade.SearchLogsAsync(searchInterval.StartDateTime, searchInterval.EndDateTime, remoteResult, ct);
                }
                else
                {
                    // Get all servers information
                    var serverIds = serverInformationService.GetAllServerIds();

                    // Using task for each server and call SearchLogsFromServerAsync method
                    var searchTasks = new List<Task>();
                    foreach (var serverId in serverIds)
                    {
                        var remoteResult =
                            new RemoteResults<IList<LogObjectDto>>(logObjects =>
                            {
                                // Every per-server callback appends to the same shared list, so
                                // the lock keeps concurrent appends from different server searches
                                // from interleaving inside AddRange.
                                lock (logs)
                                {
                                    logs.AddRange(logObjects);
                                }
                            });

                        // Each search is started without awaiting so all servers are queried in
                        // parallel; if any task fails, awaiting WhenAll rethrows the failure and
                        // the catch blocks below handle it.
                        var task = logFacade.SearchLogsFromServerAsync(serverId, searchInterval.StartDateTime, searchInterval.EndDateTime, remoteResult, ct);

                        // Add non-blocking task in the list
                        searchTasks.Add(task);
                    }

                    // Wait until all searchTasks are done.
                    await Task.WhenAll(searchTasks);
                }

                // The search returns every log type; only audit-typed DTOs are kept here, while
                // the event log service keeps the rest.
                searchAuditLogs = logs
                    .Where(l => l.IsAuditLogType)
                    .Select(DtoModelConverter.ConvertToLogModel)
                    .ToList();

                Log.Info("Log search complete");
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Log search failed {0}", ex.InnerException);
                // Communication failures are wrapped so callers handle one exception type, while
                // cancellation below is rethrown unchanged.
                throw new LogSearchException("Log search failed", ex);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Log search canceled");
                throw;
            }
        }

        public IList<LogModel> GetSearchAuditLogList()
        {
            return searchAuditLogs;
        }

        public void Start()
        {
            if (developmentFeatures.NewClientStructure)
            {
                // Subscription only happens under the NewClientStructure feature; Stop checks the
                // same flag, so the handler is removed only when it was added.
                eventMessenger.Subscribe<LogEntryDtoEventArgs>(LogEntryEvent);
            }
        }

        public void Stop()
        {
            if (developmentFeatures.NewClientStructure)
            {
                eventMessenger.Unsubscribe<LogEntryDtoEventArgs>(LogEntryEvent);
            }
        }

        private void LogEntryEvent(LogEntryDtoEventArgs e)
        {
            // Rejects entries that are missing or not flagged as audit, since `!= true` also holds
            // for a null LogEntry.
            if (e.LogEntry?.IsAuditLogType != true)
            {
                return;
            }

            if (Application.Current == null)
            {
                // App is shutting down, ignore new messages
                return;
            }

            Log.Info("Received audit log event.");

            // Entries without a server id are dropped after being logged, before any conversion or
            // list change.
            if (e.ServerId == Guid.Empty)
            {
                Log.Info("No server id on audit log event.");
                return;
            }

            var newLog = DtoModelConverter.ConvertToLogModel(e.LogEntry);

            liveAuditLogs.Insert(0, newLog);

            // AuditLogAdded fires before trimming, so a listener can briefly see 1001 entries in
            // the live list.
            AuditLogAdded?.Invoke(this, new LogEventArgs(newLog));
            // Trims from the end, where the oldest entries sit. Example: with 1000 entries
            // present, one insert makes 1001, the loop runs once, removes the last entry and
            // raises AuditLogRemoved, leaving 1000.
            while (liveAuditLogs.Count > MaxLogEntries)
            {
                Log.Debug("Removing oldest audit log entry.");
                var removedLog = liveAuditLogs.ElementAt(liveAuditLogs.Count - 1);
                liveAuditLogs.Remove(removedLog);
                Log.Info("Removed oldest audit log entry");
                AuditLogRemoved?.Invoke(this, new LogEventArgs(removedLog));
            }
        }
    }
}
