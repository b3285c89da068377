/*
 * Dialog model for an export or incident report job. It lists only the results that did not
 * succeed, shows the title and the summary message built by JobService, and exposes a command that
 * opens the export folder. The result type decides where the rows come from and whether a local
 * path exists.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Processes;
using CA.Core.Properties;
using Client.Properties;
using Client.Views.Tab.Playback.Settings;
using System.Collections.Generic;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs.Private.Results.ExportResults
{
    public class ExportResultsWindowModel : DialogViewModelBase
    {
        private readonly IProcessService processService;

        public ExportResultsWindowModel(
            IRecordingUserSettings recordingUserSettings,
            IProcessService processService,
            ServerJob job,
            ExportMetadata exportMetadata)
        {
            // Only export and incident report results are accepted and any other type throws, so
            // callers must filter first, as JobService's OpenJob does.
            switch (job.JobResult)
            {
                case ExportJobResultDto exportJobResult:
                    PopulateResults(exportJobResult.Result.Results);
                    LocalPath = exportJobResult.Result.LocalPath;
                    break;
                case IncidentReportJobResultDto incidentReportJobResult:
                    PopulateResults(incidentReportJobResult.Results);
                    // Incident reports have no local path, so LocalPath stays null for them.
                    break;
                default:
                    throw new NotImplementedException($"Unknown job result {job.JobResult.GetType()}");
            }
            
            this.processService = processService;
            TelemetryName = exportMetadata.TelemetryName;
            Title = Resources.TaskProgressDialogViewModel_TitleFormat.FormatUI(job.Name, job.ServerName);
            Message = exportMetadata.Message;
            IncidentReportReferenceId = exportMetadata.IncidentReportReferenceId;
            // The command reads ExportVideoPath when it runs, not when the model is built, so a
            // changed setting is picked up.
            OpenLocalPathCommand = new RelayCommand(() => OpenLocalPath(LocalPath, recordingUserSettings.ExportVideoPath));
        }
        
        public string TelemetryName { get; }

        public string Title { get; }

        public string Message { get; }

        public string LocalPath { get; }

        public string IncidentReportReferenceId { get; }

        public IConcurrentObservableCollection<ExportResultModel> Results { get; } = new ConcurrentObservableCollection<ExportResultModel>();

        public ICommand OpenLocalPathCommand { get; }

        private void PopulateResults(IList<ExportResultInformationDto> results)
        {
            // A null list leaves Results empty instead of throwing.
            if (results is null)
            {
                return;
            }

            foreach (ExportResultInformationDto result in results)
            {
                // The four success codes are skipped, so the rows show only problems; a fully
                // successful job yields an empty grid.
                if (result.ExportResult is not ExportResult.Success
                    and not ExportResult.SuccessWithResync
                    and not ExportResult.Success360ProfileMismatchException
                    and not ExportResult.Success360ProfileMatchException)
                {
                    Results.Add(new ExportResultModel(result));
                }
            }
        }
        
        private void OpenLocalPath(string path, string fallbackPath = null)
        {
            Log.Info("ControlEvent - Opening directory of the specified path");
            // One fallback attempt is made, with null passed to end the recursion; unlike
            // JobService.OpenPath, nothing is logged when both opens fail.
            if (!processService.TryOpen(new Uri(path)) &&
                !string.IsNullOrWhiteSpace(fallbackPath))
            {
                OpenLocalPath(fallbackPath, null);
            }
        }
    }
}
