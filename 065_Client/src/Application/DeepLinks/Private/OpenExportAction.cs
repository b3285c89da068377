using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Recordings.Data;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Properties;
using Client.Recordings.Export;
using Client.Recordings.Export.Private;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.VideoSourceHandling.Events;

namespace Client.Application.DeepLinks.Private;

/// <summary>
/// Adds recordings to the export list as indicated by the deep link and may open the export tab.
/// </summary>
public class OpenExportAction : IDeepLinkAction
{
    private readonly Func<ExportRequestParameters, ExportRequestModel> exportRequestModelProvider;
    private readonly IOpenTabService openTabService;
    private readonly IDictionary<string, string> parameters;
    private readonly IServerInformationService serverInformationService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IRecordedMediaFacade recordedMediaFacade;
    private readonly IRecordedEventFacade recordedEventFacade;
    private readonly IEventTypeCacheService eventTypeCacheService;
    private readonly ICustomizationClientSettings clientSettings;
    private readonly IExportTabViewModel exportTabViewModel;

    // Time limit for the server call
    private readonly TimeSpan limitForServerCall = TimeSpan.FromSeconds(10);

    /// <summary>
    /// The number of minutes used when creating an export request start time to ensure that the entire
    /// requested interval is included in the recording list from the server, as per custom tab requirements.
    /// </summary>
    private int ExtensionTimeInMinutes => this.clientSettings.ExportRequestExtensionTimeInMinutes;

    public OpenExportAction(
        Func<ExportRequestParameters, ExportRequestModel> exportRequestModelProvider,
        IOpenTabService openTabService,
        IDictionary<string, string> parameters,
        IServerInformationService serverInformationService,
        ICameraCacheService cameraCacheService,
        IRecordedMediaFacade recordedMediaFacade,
        IRecordedEventFacade recordedEventFacade,
        IEventTypeCacheService eventTypeCacheService,
        ICustomizationClientSettings clientSettings,
        IExportTabViewModel exportTabViewModel)
    {
        this.exportRequestModelProvider = exportRequestModelProvider;
        this.openTabService = openTabService;
        this.parameters = parameters;
        this.serverInformationService = serverInformationService;
        this.cameraCacheService = cameraCacheService;
        this.recordedMediaFacade = recordedMediaFacade;
        this.recordedEventFacade = recordedEventFacade;
        this.eventTypeCacheService = eventTypeCacheService;
        this.clientSettings = clientSettings;
        this.exportTabViewModel = exportTabViewModel;
    }

    public void Execute(ref DeepLinkTelemetry telemetry)
    {
        // Without access to the export tab nothing is opened at all, unlike the parameter failures
        // below, which still open it.
        if (!this.openTabService.HasPermissionsToAccess(TabIdentifier.Export))
        {
            Log.Warn("Failed to add recordings to export tab from deep link, missing permissions");
            return;
        }

        // A bad server, camera or time parameter still opens and selects the export tab so the
        // user lands there, but adds no recordings.
        if (!DeepLinkActionHelper.TryValidateAndGetServerId(this.parameters, this.serverInformationService.GetAllServerIds(), ref telemetry, out var requestedServerId))
        {
            Log.Warn("Failed to add recordings to export tab from deep link, opened and navigated to the export tab triggered by a deep link");
            this.openTabService.OpenExportTab(true);
            return;
        }

        if (!DeepLinkActionHelper.TryValidateAndGetCameraModel(this.parameters, requestedServerId, this.cameraCacheService.CameraList, ref telemetry, out var requestedCameraModel))
        {
            Log.Warn("Failed to add recordings to export tab from deep link, opened and navigated to the export tab triggered by a deep link");
            this.openTabService.OpenExportTab(true);
            return;
        }

        if (!DeepLinkActionHelper.TryValidateAndGetExportStartAndStop(this.parameters, ref telemetry, out var startTime, out var stopTime))
        {
            Log.Warn("Failed to add recordings to export tab from deep link, opened and navigated to the export tab triggered by a deep link");
            this.openTabService.OpenExportTab(true);
            return;
        }

        // Export is refused only when it is prevented and incident reports are also disabled. In
        // that case the tab is not opened either, and the failure is logged at debug level only.
        if (requestedCameraModel.UserPrivileges.IsExportPrevented && !requestedCameraModel.UserPrivileges.IsIncidentReportEnabled)
        {
            Log.Debug("Failed to add recordings to export tab from deep link, missing permission to export recordings for the camera");
            return;
        }

        // Notes and silent export are optional, so their return values are ignored.
        DeepLinkActionHelper.TryGetExportNotes(this.parameters, ref telemetry, out var exportNotes);
        DeepLinkActionHelper.TryGetSilentExport(this.parameters, ref telemetry, out var silentExport);

        // Use Task.Run to unblock the main thread
        _ = Task.Run(() => this.AddRecordingsToExportListAsync(
            requestedServerId,
            requestedCameraModel,
            startTime!.Value,
            stopTime!.Value,
            exportNotes,
            silentExport)).CrashOnFaulted();
    }

    /// <summary>
    /// Runs off the UI thread. Fetches events and recordings for a padded window around the
    /// markers, adds export requests if any recordings exist, and then always opens the export tab.
    /// </summary>
    private async Task AddRecordingsToExportListAsync(ServerId requestedServerId, CameraModel requestedCameraModel, DateTime exportMarkerStart, DateTime exportMarkerStop, string? exportNotes, bool silentExport)
    {
        // A camera without an Id ends the action silently; the export tab is not opened.
        if (!requestedCameraModel.Id.HasValue)
        {
            return;
        }

        // Both fetches use the same import time so their results share one reference point.
        var fetchEventsRecordingsRequestImportTime = DateTime.UtcNow;
        IReadOnlyList<RecordedDurationEventDto> recordedEventDtos = new List<RecordedDurationEventDto>();
        IReadOnlyList<RecordedMediaDto> recordedVideoDtos = new List<RecordedMediaDto>();

        // After the recording list call, there is a possibility that the last recording is not fetched due to a streaming issue.
        // This means that the entire interval might not be in the recording list which should only be until the current date.
        // To work around this, extend the end time by ExtensionTimeInMinutes so that the server will return all recordings in the requeste interval.
        var currentDateTimeUtc = DateTime.UtcNow;
        // Example: with a 5 minute extension, markers 10:00–10:30 give a query window of
        // 09:55–10:35. The markers are compared with DateTime.UtcNow, so they are expected in UTC.
        var paddedStart = exportMarkerStart.Subtract(TimeSpan.FromMinutes(this.ExtensionTimeInMinutes));
        var paddedEnd = exportMarkerStop.Add(TimeSpan.FromMinutes(this.ExtensionTimeInMinutes));
        // Neither the query end nor the export stop may lie past the current time. The start is
        // not clamped.
        paddedEnd = paddedEnd > currentDateTimeUtc ? currentDateTimeUtc : paddedEnd;
        exportMarkerStop = exportMarkerStop > currentDateTimeUtc ? currentDateTimeUtc : exportMarkerStop;

        using (var cts = new CancellationTokenSource())
        {
            try
            {
                // One token and one 10 second limit cover all three calls together.
                cts.CancelAfter(this.limitForServerCall);
                var tasks = new List<Task>
                {
                    this.recordedEventFacade.GetRecordedEventsAsync(new[] { new IdDto(requestedServerId, requestedCameraModel.Id.Value) }, paddedStart, paddedEnd, fetchEventsRecordingsRequestImportTime, cts.Token),
                    this.recordedMediaFacade.GetRecordedMediaAsync(new[] { new IdDto(requestedServerId, requestedCameraModel.Id.Value) }, paddedStart, paddedEnd, fetchEventsRecordingsRequestImportTime, false, cts.Token),
                    this.eventTypeCacheService.RefreshAsync(new List<ServerId> { requestedServerId }, cts.Token),
                };

                await Task.WhenAll(tasks);
                // If the limit has passed by the time all calls finish, the results are thrown
                // away and the lists stay empty.
                cts.Token.ThrowIfCancellationRequested();

                // The indices rely on the order of the task list above; reordering it breaks these
                // casts.
                var eventResults = await (Task<IReadOnlyList<RecordedEventDto>>)tasks[0];
                // Only duration events are kept; other event kinds are dropped.
                recordedEventDtos = eventResults.OfType<RecordedDurationEventDto>().ToList().AsReadOnly();
                recordedVideoDtos = await (Task<IReadOnlyList<RecordedMediaDto>>)tasks[1];

                // Await eventTypeCacheService task to ensure exceptions are handled
                await tasks[2];
            }
            catch (OperationCanceledException e)
            {
                // No timeline events from the system is okay, since telling the user that the system does not provide the events is the most important operation in the deep link scenario.
                Log.Debug($"Timed out when getting recordings while executing deep link. Exception: {e}");
            }
            catch (Exception e) when(e.IsNotFatal())
            {
                // No timeline events from the system is okay, since telling the user that the system does not provide the events is the most important operation in the deep link scenario.
                Log.Debug($"Failed to get recordings while executing deep link. Exception: {e}");
            }
        }

        // After a timeout or failure both lists are empty, so this yields no recordings and only
        // the warning below is logged. The event types come from whatever the cache holds,
        // refreshed or not.
        var recordingModels = TimelineConverter.ToRecordingModels(requestedCameraModel, recordedVideoDtos, paddedStart, paddedEnd);
        var eventModels = TimelineConverter.ToEventModels(this.eventTypeCacheService.EventTypes, requestedCameraModel, recordedEventDtos, paddedStart, paddedEnd);

        if (recordingModels.Any())
        {
            // Create and add a new export request with the requested markers, if such a request does not already exist.
            this.exportTabViewModel.AddExportRequests(
                CreateExportRequestModels(recordingModels, eventModels, exportMarkerStart, exportMarkerStop, exportNotes),
                CancellationToken.None);
            Log.Debug($"Added recordings between {exportMarkerStart} and {exportMarkerStop} to the export tab triggered by a deep link");
        }
        else
        {
            Log.Warn($"No recordings found, unable to add recordings between {exportMarkerStart} and {exportMarkerStop} from deep link");
        }

        // Silent export opens the tab without switching to it.
        if (silentExport)
        {
            this.openTabService.OpenExportTab(false);
            Log.Debug("Opened the export tab triggered by a deep link without navigation to the tab");
        }
        else
        {
            this.openTabService.OpenExportTab(true);
            Log.Debug("Opened and navigated to the export tab triggered by a deep link");
        }
    }

    /// <summary>
    /// Lazy iterator: models are built, and the provider is called, each time the result is
    /// enumerated.
    /// </summary>
    private IEnumerable<ExportRequestModel> CreateExportRequestModels(
        IEnumerable<RecordingModel> recordingModels,
        IEnumerable<EventModel> eventModels,
        DateTime requestStart,
        DateTime requestEnd,
        string? exportNotes)
    {
        // This window is rebuilt from the clamped markers. Example: stop clamped to 12:00 with a 5
        // minute extension gives a list end of 12:05, which is not clamped to the current time.
        var recordingListStartTime = requestStart.Subtract(TimeSpan.FromMinutes(this.ExtensionTimeInMinutes));
        var recordingListEndTime = requestEnd.Add(TimeSpan.FromMinutes(this.ExtensionTimeInMinutes));

        // Hidden recordings are never passed into the export request parameters.
        var filteredRecordingModels = recordingModels.Where(r => !r.IsHidden).ToList();
        var exportRequestParameters = ExportHelper.CreateExportRequestParameters(
            requestStart,
            requestEnd,
            recordingListStartTime,
            recordingListEndTime,
            DateTime.UtcNow,
            eventModels,
            filteredRecordingModels,
            new List<TimelineIcon>());

        foreach (var parameter in exportRequestParameters)
        {
            var model = this.exportRequestModelProvider.Invoke(parameter);

            // Set the notes for this export item if specified
            if (!string.IsNullOrEmpty(exportNotes))
            {
                // Null or empty notes leave whatever notes the provider set.
                model.Notes = exportNotes;
            }

            yield return model;
        }
    }
}
