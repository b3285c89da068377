/*
 * Keeps the log viewer's live log and its time-range searches supplied with log entries and alarms
 * from every known server. Start and Stop do nothing unless the NewClientStructure development
 * feature is on. When it is on, they subscribe to and unsubscribe from pushed log entries, alarm
 * changes and newly added servers. Each new server triggers a background live-log fetch. All
 * incoming data is converted to ILogModel and goes through the base class, either into the capped
 * live list or into the results of a search.
 */
namespace Client.Logs.Private;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using CA.Core.Remoting;
using Client.Application.Alarms;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.WorkspaceLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;
// the converter of the log entry generation LogBaseService builds on (Client.Application.Alarms has one too)
using DtoModelConverter = Client.Logs.WorkspaceLog.DtoModelConverter;

/// <summary>
/// A service used by the log viewer.
/// </summary>
[SingleInstance]
public class AggregatedLogService : LogBaseService<ILogModel>, IAggregatedLogService
{

    #region Fields

    private readonly ILogFacade logFacade;
    private readonly IServerInformationService serverInformationService;
    private readonly IEventMessenger eventMessenger;
    private readonly IDevelopmentFeatures developmentFeatures;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AggregatedLogService"/> class.
    /// </summary>
    /// <param name="logFacade">A reference to an implementation of the ILogFacade</param>
    /// <param name="eventMessenger">A reference to an implementation of the IEventMessenger</param>
    /// <param name="serverInformationService">A reference to an implementation of the IServerInformationService</param>
    /// <param name="developmentFeatures">A reference to an implementation of the IDevelopmentFeatures</param>
    public AggregatedLogService(ILogFacade logFacade,
                       IServerInformationService serverInformationService,
                       IEventMessenger eventMessenger,
                       IDevelopmentFeatures developmentFeatures)
        : base(logModel => logModel.ServerId, serverInformationService)
    {
        this.logFacade = logFacade;
        this.serverInformationService = serverInformationService;
        this.eventMessenger = eventMessenger;
        this.developmentFeatures = developmentFeatures;
    }

    #endregion Contructors

    #region Properties

    /// <summary>
    /// Num of max entries in a log
    /// </summary>
    protected override int MaxLogEntries
    {
        // Overrides the base limit of 1000, so the live list is trimmed once it holds more than
        // 3000 entries; the same number caps both counts in the live-log fetch.
        get { return 3000; }
    }

    #endregion Properties

    #region Methods

    public void Start()
    {
        // When the feature is off, no subscriptions are made, so Stop returns in the same way and
        // never unsubscribes handlers that were not added.
        if (developmentFeatures.NewClientStructure == false)
        {
            return;
        }

        eventMessenger.Subscribe<AlarmsChangedEventArgs>(AlarmsChangedEvent);
        eventMessenger.Subscribe<LogEntryDtoEventArgs>(LogEntryEvent);
        serverInformationService.ServerAdded += OnServerAdded;
    }

    private void OnServerAdded(object sender, ServersChangedEventArgs e)
    {
        // The fetch runs on the thread pool so the ServerAdded handler returns at once; ServerIds
        // is copied to a list before the task starts.
        Task.Run(() => InitializeLiveLogsAsync(e.ServerIds.ToList())).FailOnFaulted();
    }

    public void Stop()
    {
        if (developmentFeatures.NewClientStructure == false)
        {
            return;
        }

        eventMessenger.Unsubscribe<LogEntryDtoEventArgs>(LogEntryEvent);
        eventMessenger.Unsubscribe<AlarmsChangedEventArgs>(AlarmsChangedEvent);
        serverInformationService.ServerAdded -= OnServerAdded;
    }

    protected override async Task SearchFunctionAsync(DateTimeInterval searchInterval, IResults<List<ILogModel>> results, CancellationToken ct)
    {
        // Log entries whose server is no longer known are dropped. The Where/Select pair relies on
        // LINQ streaming each element through both steps in turn: Where sets logModel for an
        // element and Select reads it right after, so each kept DTO yields its own model.
        var logSearchResultListsResults = new RemoteResults<IList<LogObjectDto>>(logObjectDtos =>
        {
            ILogModel logModel = null;
            var resultList =
                logObjectDtos
                    .Where(l => TryCreateEventAuditLogModel(l, out logModel))
                    .Select(l => logModel)
                    .ToList();
            results.Post(resultList);
        });

        // Unlike log entries, alarms are never dropped; a missing server only turns the name into
        // null.
        var alarmDtoListResults = new RemoteResults<IList<AlarmDto>>(
            dtos =>
            {
                var resultList =
                    dtos
                        .Convert(a =>
                            DtoModelConverter.ConvertToAlarmLogModel(a, serverInformationService.TryGetServerInformation(a.ServerId)?.Name))
                        .Cast<ILogModel>()
                        .ToList();

                results.Post(resultList);
            });

        // All servers are searched at once, and both callbacks may post batches while this runs;
        // WhenPostedAsync is awaited only after every server's search has finished.
        await Task.WhenAll(serverInformationService.GetAllServerIds().Select(serverId => logFacade.SearchLogsFromServerAsync(new ServerIdDto(serverId), searchInterval.StartDateTime, searchInterval.EndDateTime, logSearchResultListsResults, alarmDtoListResults, ct)));

        await results.WhenPostedAsync(ct);
    }

    private async Task InitializeLiveLogsAsync(IList<ServerId> serverIds)
    {
        try
        {
            // The callbacks match those of SearchFunctionAsync, except that converted entries go
            // one by one into the live list. That list is kept newest first, so each entry is
            // inserted at the front and the oldest is trimmed once the cap is exceeded.
            var logSearchResultListsResults = new RemoteResults<IList<LogObjectDto>>(logObjectDtos =>
            {
                ILogModel logModel = null;
                var resultList =
                    logObjectDtos
                        .Where(l => TryCreateEventAuditLogModel(l, out logModel))
                        .Select(l => logModel)
                        .ToList();

                foreach (var logResult in resultList)
                {
                    AddNewLiveLog(logResult);
                }
            });

            var alarmDtoListResults = new RemoteResults<IList<AlarmDto>>(
                dtos =>
                {
                    var resultList =
                        dtos
                            .Convert(a =>
                                DtoModelConverter.ConvertToAlarmLogModel(a, serverInformationService.TryGetServerInformation(a.ServerId)?.Name))
                            .Cast<ILogModel>()
                            .ToList();

                    foreach (var logResult in resultList)
                    {
                        AddNewLiveLog(logResult);
                    }
                });

            // Not cancellable. Only CommunicationException is caught and logged with its inner
            // exception; any other failure escapes into the task started by OnServerAdded.
            await logFacade.SearchLiveLogsFromServerAsync(serverIds.Convert(serverId => new ServerIdDto(serverId)), logSearchResultListsResults,
                alarmDtoListResults, MaxLogEntries, MaxLogEntries, CancellationToken.None);

            Log.Info("Live log search complete");
        }
        catch (CommunicationException e)
        {
            Log.Warn("Live log search failed {0}", e.InnerException);
        }
    }

    private void LogEntryEvent(LogEntryDtoEventArgs e)
    {
        Log.Info("Received log event, log type {0}", e.LogEntry.LogEntryLogType);
        // Entries from a server that is unknown when the event arrives are ignored.
        if (!TryCreateEventAuditLogModel(e.LogEntry, out var eventAuditLogModel))
        {
            return;
        }

        AddNewLiveLog(eventAuditLogModel);
    }

    private void AlarmsChangedEvent(AlarmsChangedEventArgs e)
    {
        Log.Info("Received AlarmsChangedEvent. IDs of Added Alarms: {0}. IDs of Changed Alarms: {1}.", ToIdsString(e.AddedAlarms), ToIdsString(e.UpdatedAlarms));

        // Updates are applied before additions, and an alarm is matched on both Id and ServerId.
        // An update for an alarm that is not in the live list (never added, trimmed away or from a
        // removed server) is silently ignored rather than added.
        foreach (var alarmDto in e.UpdatedAlarms)
        {
            var newAlarm = DtoModelConverter.ConvertToAlarmLogModel(alarmDto, serverInformationService.TryGetServerInformation(alarmDto.ServerId)?.Name);
            var existingAlarm = GetLiveLogList()
                .Where(l => l is AlarmLogModel)
                .Cast<AlarmLogModel>()
                .FirstOrDefault(alarm => alarm.Id == newAlarm.Id && alarm.ServerId == newAlarm.ServerId);
            existingAlarm?.Update(newAlarm, true);
        }

        foreach (var alarmDto in e.AddedAlarms)
        {
            var alarm = DtoModelConverter.ConvertToAlarmLogModel(alarmDto, serverInformationService.TryGetServerInformation(alarmDto.ServerId)?.Name);
            AddNewLiveLog(alarm);
        }
    }

    /// <summary>
    /// Formats IDs for the log message. For example, two DTOs with Id 5 and null give "id=5,
    /// id=null", an empty sequence gives "None" and a null sequence gives "null".
    /// </summary>
    private static string ToIdsString(IEnumerable<DBDto> dbDtos)
    {
        if (dbDtos == null)
        {
            return "null";
        }

        var dbDtoList = dbDtos;

        if (!Enumerable.Any(dbDtoList))
        {
            return "None";
        }

        string[] idStrings = dbDtoList.Select(dbDo => dbDo.Id != null ? $"id={dbDo.Id}" : "id=null").ToArray();
        return string.Join(", ", idStrings);
    }
    

    #endregion Methods
}
