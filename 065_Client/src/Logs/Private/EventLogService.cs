/*
 * Supplies non-audit log entries to the shared log base service, both from date-range searches
 * across all known servers and from live log events. A search keeps only entries that are not
 * audit-type, converts them and posts each batch to the results sink. Live events are subscribed
 * between Start and Stop only when the NewClientStructure development feature is on. Each
 * qualifying live entry is added as a live log.
 */
namespace Client.Logs.Private
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using Client.Common.UI.Controls.DateTimePicker;

    using WindowsClientApi.Common.LogHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Common.ServerManagement;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;

    using CA.Core.FeatureToggling;
    using CA.Core.Remoting;

    [SingleInstance]
    internal class EventLogService : LogBaseService<LogModel>, IEventLogService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IEventMessenger eventMessenger;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ILogFacade logFacade;

        public EventLogService(IServerInformationService serverInformationService, IEventMessenger eventMessenger, IDevelopmentFeatures developmentFeatures, ILogFacade logFacade)
            : base(l => l.ServerId, serverInformationService)
        {
            this.serverInformationService = serverInformationService;
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            this.logFacade = logFacade;
        }

        public void Start()
        {
            if (this.developmentFeatures.NewClientStructure)
            {
                this.eventMessenger.Subscribe<LogEntryDtoEventArgs>(this.LogEntryEvent);
            }
        }

        /// <summary>
        /// Unsubscribes under the same flag check that Start used to subscribe.
        /// </summary>
        public void Stop()
        {
            if (this.developmentFeatures.NewClientStructure)
            {
                this.eventMessenger.Unsubscribe<LogEntryDtoEventArgs>(this.LogEntryEvent);
            }
        }

        protected override async Task SearchFunctionAsync(
            DateTimeInterval searchInterval,
            IResults<System.Collections.Generic.List<LogModel>> results,
            System.Threading.CancellationToken ct)
        {
            var remoteResults = new RemoteResults<LogSeachResultDto>(
                    resultDto =>
                        {
                            LogModel model = null;
                            // Uses the same hand-off through the captured model variable as the
                            // audit search. It depends on lazy LINQ passing each element through
                            // Where and then Select in turn.
                            var logEntries = resultDto.Results
                                                      .Where(l => !l.IsAuditLogType)
                                                      .Where(l => this.TryCreateLogModel(l, out model))
                                                      .Select(l => model)
                                                      .ToList();
                            results.Post(logEntries);
                        });

            // Searches all known servers over the interval; result batches arrive through the
            // remoteResults callback.
            await this.logFacade.SearchLogsAsync(
                this.serverInformationService.GetAllServerIds().Convert(serverId => new ServerIdDto((Guid)serverId)),
                searchInterval.StartDateTime,
                searchInterval.EndDateTime,
                remoteResults,
                ct);

            // The search completes only after the posted results are handled.
            await results.WhenPostedAsync(ct);
        }

        /// <summary>
        /// Live event handler: it skips audit entries, events with no running application, events
        /// with an empty server id (which are logged) and entries that fail conversion. Otherwise
        /// it adds the model as a live log.
        /// </summary>
        private void LogEntryEvent(LogEntryDtoEventArgs e)
        {
            if (e.LogEntry.IsAuditLogType)
            {
                return;
            }

            if (Application.Current == null)
            {
                return;
            }

            Log.Info("Received event log event.");

            if (e.ServerId == Guid.Empty)
            {
                Log.Info("No server id on event log event.");
                return;
            }

            LogModel model;
            if (!this.TryCreateLogModel(e.LogEntry, out model))
            {
                return;
            }

            this.AddNewLiveLog(model);
        }
    }
}
