/*
 * Supplies audit log entries to the shared log base service, both from date-range searches across
 * all known servers and from live log events. A search filters each returned batch to audit-type
 * entries, converts them and posts them to the results sink as they arrive. Live events are
 * received only between Start and Stop and only when the NewClientStructure development feature is
 * on. Each qualifying live entry is converted and added as a live log.
 */
namespace Client.Logs.Private
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using Client.Common.UI.Controls.DateTimePicker;

    using WindowsClientApi.Common.LogHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Common.ServerManagement;

    using CA.Core.FeatureToggling;
    using CA.Core.Remoting;

    [SingleInstance]
    public class AuditLogService : LogBaseService<LogModel>, IAuditLogService
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ILogFacade logFacade;
        private readonly IServerInformationService serverInformationService;

        public AuditLogService(
            IEventMessenger eventMessenger,
            IDevelopmentFeatures developmentFeatures,
            ILogFacade logFacade,
            IServerInformationService serverInformationService)
            : base(l => l.ServerId, serverInformationService)
        {
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            this.logFacade = logFacade;
            this.serverInformationService = serverInformationService;
        }

        /// <summary>
        /// Start and Stop check the same feature flag, and Stop unsubscribes under that same check.
        /// </summary>
        public void Start()
        {
            if (this.developmentFeatures.NewClientStructure)
            {
                this.eventMessenger.Subscribe<LogEntryDtoEventArgs>(this.LogEntryEvent);
                }
            }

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
            // The callback runs once per batch of remote results, and the whole filtered batch is
            // posted as one list.
            var remoteResults = new RemoteResults<LogSeachResultDto>(
                    resultDto =>
                        {
                            LogModel model = null;
                            // TryCreateLogModel writes model inside Where, and the following
                            // Select reads it. This works because LINQ streams each element
                            // through Where and then Select before taking the next one, so only
                            // entries that converted reach Select, each with its own model.
                            var logEntries = resultDto.Results
                                                      .Where(l => l.IsAuditLogType)
                                                      .Where(l => this.TryCreateLogModel(l, out model))
                                                      .Select(l => model)
                                                      .ToList();
                        results.Post(logEntries);
                    });

            // Queries every server known to the server information service over the interval,
            // feeding result batches into remoteResults.
            await this.logFacade.SearchLogsAsync(
                this.serverInformationService.GetAllServerIds().Convert(serverId => new ServerIdDto((Guid)serverId)), 
                searchInterval.StartDateTime,
                searchInterval.EndDateTime,
                remoteResults, 
                ct);

            // Waits until the posted batches are handled before the search task completes.
            await results.WhenPostedAsync(ct);
        }

        /// <summary>
        /// Handles live log events from the messenger. It drops non-audit entries, events that
        /// arrive with no WPF application, events without a server id and entries that fail
        /// conversion.
        /// </summary>
        private void LogEntryEvent(LogEntryDtoEventArgs e)
                {
            if (!e.LogEntry.IsAuditLogType)
                    {
                return;
                    }

            if (Application.Current == null)
            {
                return;
            }

            Log.Info("Received audit log event.");

            if (e.ServerId == Guid.Empty)
            {
                Log.Info("No server id on audit log event.");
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
