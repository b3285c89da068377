/*
 * Connects server-side jobs to the desktop UI. Cancel requests go straight to the job facade,
 * status changes become taskbar notifications, and opening a job picks a view from the type of its
 * result. Clicking a notification calls OpenJob with the same job and owner, so both paths end in
 * the same dispatch. Export and incident-report results are summarised into an ExportMetadata and
 * handed, with the job, to an injected factory for the results dialog; device results go to a
 * second factory. File-system results are opened through the process service, with one fallback
 * folder.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Processes;
using CA.Core.Properties;
using Client.Application.Jobs.Private.Results.DeviceResults;
using Client.Application.Jobs.Private.Results.ExportResults;
using Client.Application.Notifications;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Properties;
using Client.Views.Tab.Playback.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.UI.Telemetry;

namespace Client.Application.Jobs.Private
{
    internal class JobService : IJobService
    {
        private readonly IJobFacade jobFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly INotificationService notificationService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IViewService viewService;
        private readonly IProcessService processService;
        /// <summary>
        /// Factory that builds the device results dialog model for a job; OpenJob calls it only
        /// when the job result is a DeviceJobResultDto.
        /// </summary>
        private readonly Func<ServerJob, DeviceResultsWindowModel> deviceResultsProvider;
        /// <summary>
        /// Factory for the export results dialog model, fed by ShowExportResult with the job and
        /// the summary it built.
        /// </summary>
        private readonly Func<ServerJob, ExportMetadata, ExportResultsWindowModel> exportResultsProvider;

        public JobService(IJobFacade jobFacade,
            IDispatcherService dispatcherService,
            INotificationService notificationService,
            IGeneralUserSettings generalUserSettings,
            IRecordingUserSettings recordingUserSettings,
            IViewService viewService,
            IProcessService processService,
            Func<ServerJob, DeviceResultsWindowModel> deviceResultsProvider,
            Func<ServerJob, ExportMetadata, ExportResultsWindowModel> exportResultsProvider)
        {
            this.jobFacade = jobFacade;
            this.dispatcherService = dispatcherService;
            this.notificationService = notificationService;
            this.generalUserSettings = generalUserSettings;
            this.recordingUserSettings = recordingUserSettings;
            this.viewService = viewService;
            this.processService = processService;
            this.deviceResultsProvider = deviceResultsProvider;
            this.exportResultsProvider = exportResultsProvider;
        }

        public Task CancelJobsAsync(IReadOnlyList<ServerJob> jobs, CancellationToken ct)
        {
            // Each job becomes a GuidDto of its server id and job id, and the whole list goes to
            // the facade in one call; an empty list is forwarded as it is.
            return jobFacade.CancelAsync(jobs.Select(j => new GuidDto(j.ServerId, j.JobId)).ToList(), ct);
        }

        public Task CancelJobsWithClientTasksAsync(ServerId serverId, CancellationToken ct)
        {
            // Cancels by server rather than by a job list, passing only the server id.
            return jobFacade.CancelJobsWithClientTasksAsync(serverId, ct);
        }

        public void ShowNotification(ServerJob job, IViewModelBase owner = null)
        {
            // This user setting turns off notifications for every status at once.
            if (!generalUserSettings.IsTasksTaskbarNotificationEnabled)
            {
                return;
            }

            // Only Started, Completed, Failed and Cancelled show a notification; any other status
            // returns without one.
            switch (job.Status)
            {
                case JobStatus.Started:
                    ShowNotification(job, Resources.TaskListControl_TaskStartedDescription, owner);
                    break;
                case JobStatus.Completed:
                    ShowNotification(job, Resources.TaskListControl_TaskFinishedDescription, owner);
                    break;
                case JobStatus.Failed:
                case JobStatus.Cancelled:
                    ShowNotification(job, Resources.TaskListControl_TaskFinishedWithErrorDescription, owner);
                    break;
            }
        }

        public void OpenJob(ServerJob job, IViewModelBase owner)
        {
            // Dialogs are parented to the window that owns the given view model; when there is no
            // owner, or no view or window is found, the application's main window is used.
            var window = owner?.View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;

            // Cases are tried top to bottom, and a case whose when-guard fails falls through to
            // default: an export with a null Result, an incident report with null Results, a
            // system report with a blank path or a component result with no error message all show
            // job.Message instead.
            switch (job.JobResult)
            {
                case DeviceJobResultDto:
                    viewService.ShowDialog<DeviceResultsWindow>(window, deviceResultsProvider(job));
                    break;
                case SimpleJobResultDto simpleJobResult:
                    viewService.ShowMessageBoxWithTelemetry(window, simpleJobResult.ResultMessage, GetJobTitle(job), MessageBoxButton.OK, MessageBoxImage.Information,
                        UserInteractionTelemetryResources.Result);
                    break;
                case ExportJobResultDto exportJobResult when exportJobResult.Result != null:
                case IncidentReportJobResultDto incidentReportJobResult when incidentReportJobResult.Results != null:
                    // Both guarded export kinds share one handler, which receives the result
                    // object and works out its concrete type again.
                    ShowExportResult(job, job.JobResult, window);
                    break;
                case SystemReportJobResultDto systemReport when !string.IsNullOrWhiteSpace(systemReport.ReportPath):
                    // System reports open the report path and fall back to the configured server
                    // report folder if that fails.
                    OpenPath(systemReport.ReportPath, generalUserSettings.ServerReportPath);
                    break;
                case ComponentJobResultDto componentJobResult when !string.IsNullOrWhiteSpace(componentJobResult.ErrorMessage):
                    viewService.ShowMessageBoxWithTelemetry(window, componentJobResult.ErrorMessage, GetJobTitle(job), MessageBoxButton.OK, MessageBoxImage.Error,
                        UserInteractionTelemetryResources.Error);
                    break;
                default:
                    viewService.ShowMessageBoxWithTelemetry(window, job.Message, GetJobTitle(job), MessageBoxButton.OK, MessageBoxImage.Information,
                        UserInteractionTelemetryResources.CurrentState);
                    break;
            }
        }

        private void ShowNotification(ServerJob job, string description, IViewModelBase owner)
        {
            // The notification is shown on the UI thread; its click action reopens the job with
            // the same owner, so a click follows OpenJob's rules.
            dispatcherService.BeginDispatchOnUIThread(() => notificationService.ShowNotification(new Notification(job.Name, description), () => OpenJob(job, owner)));
        }

        private void ShowExportResult(ServerJob job, JobResultDto dto, Window owner)
        {
            IList<ExportResultInformationDto> results;
            // Set only for incident reports; it forces the dialog below whatever the result codes
            // are.
            bool isSimpleExport = false;

            switch (dto)
            {
                case ExportJobResultDto exportJobResult:
                    results = exportJobResult.Result.Results;
                    break;
                case IncidentReportJobResultDto incidentReportJobResult:
                    isSimpleExport = true;
                    results = incidentReportJobResult.Results;
                    break;
                default:
                    // Only the two guarded cases in OpenJob reach this method, so this branch logs
                    // and shows nothing.
                    Log.Warn($"Unexpected export result {dto.GetType()}");
                    return;
            }

            // Plain exports get the dialog only when every result is Success or SuccessWithResync,
            // while incident reports always get it. An empty list passes All, so it also shows the
            // dialog, with an empty message.
            if (results.All(r => r.ExportResult is ExportResult.Success or ExportResult.SuccessWithResync) || isSimpleExport)
            {
                int successfulRecordingExports = results.Count(r => r.ExportResult == ExportResult.Success);
                int successfulSnapshotExports = results.Count(r => r.ExportResult == ExportResult.SuccessWithResync);
                int canceledExports = results.Count(r => r.ExportResult is ExportResult.Success360ProfileMismatchException or ExportResult.Success360ProfileMatchException);
                // Everything outside the three counted groups is reported as failed. Example: an
                // incident report with 3 Success, 1 Success360ProfileMismatchException and 2
                // CopyFailure gives 3, 0, 1 and 6-3-0-1 = 2, so the message has three lines:
                // recordings, canceled and failed.
                int erroredOutResult = results.Count - successfulRecordingExports - successfulSnapshotExports - canceledExports;
                string message = string.Empty;

                // Each count adds its own line only when it is above zero, so the message lists
                // just the non-empty groups, in a fixed order.
                if (successfulRecordingExports > 0)
                {
                    message += Resources.JobResultDetails_SuccessfulRecordingExports.FormatUI(successfulRecordingExports) + Environment.NewLine;
                }

                if (successfulSnapshotExports > 0)
                {
                    message += Resources.JobResultDetails_SuccessfulSnapshotExports.FormatUI(successfulSnapshotExports) + Environment.NewLine;
                }

                if (canceledExports > 0)
                {
                    message += Resources.JobResultDetails_CanceledExports.FormatUI(canceledExports) + Environment.NewLine;
                }

                if (erroredOutResult > 0)
                {
                    message += Resources.JobResultDetails_FailedExports.FormatUI(erroredOutResult) + Environment.NewLine;
                }

                // Incident reports carry their reference id and their own telemetry name; plain
                // exports pass null for the id.
                ExportMetadata exportMetadata = isSimpleExport
                    ? new ExportMetadata(message, ((IncidentReportJobResultDto)dto).ReferenceId, UserInteractionTelemetryResources.ShowIncidentReportResult)
                    : new ExportMetadata(message, null, UserInteractionTelemetryResources.ShowExportResult);

                viewService.ShowDialog<ExportResultsWindow>(owner, exportResultsProvider(job, exportMetadata));
            }
            else
            {
                // Reached only when isSimpleExport is false, so dto is the ExportJobResultDto from
                // the first case; the export's local path is opened, with the export video folder
                // as fallback.
                OpenPath(((ExportJobResultDto)dto).Result.LocalPath, recordingUserSettings.ExportVideoPath);
            }
        }

        private void OpenPath(string path, string fallbackPath = null)
        {
            // A failed open retries once with the fallback and passes null, so the recursion stops
            // after one more try; a warning is logged when the last attempt fails.
            if (!processService.TryOpen(new Uri(path)))
            {
                if (!string.IsNullOrWhiteSpace(fallbackPath))
                {
                    OpenPath(fallbackPath, null);
                }
                else
                {
                    Log.Warn("Failed to open file");
                }
            }
        }

        private static string GetJobTitle(ServerJob job)
        {
            // Joins the job name and server name through the title format; OpenJob's message boxes
            // use it as their caption.
            return Resources.TaskProgressDialogViewModel_TitleFormat.FormatUI(job.Name, job.ServerName);
        }
    }
}
