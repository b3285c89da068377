/*
 * Backs a list of server jobs with commands to open, cancel, clear and retry the jobs the user has
 * selected. The job list itself belongs to the client job scheduler, and this model only reads or
 * removes entries from it. Every command's can-execute check and every toolbar label reads the
 * shared SelectedItems collection, which holds ServerJob instances. Changes to the selection
 * trigger property notifications, but only between OnLoaded and OnUnloaded. Cancel and retry run
 * inside a progress dialog that records telemetry.
 */
using Client.Application.Jobs.Private;
using Client.Common.Cache;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Recordings.Export;
using Client.Tabs;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Telemetry;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Application.Jobs
{
    public class JobsViewModel : ViewModelBase
    {
        private readonly IJobService jobService;
        private readonly ICacheService cacheService;
        private readonly IProgressService progressService;
        private readonly IDispatcherService dispatcherService;
        private readonly IClientJobScheduler clientJobScheduler;
        private readonly IOpenTabService openTabService;
        private readonly IExportTabViewModel exportTabViewModel;

        public JobsViewModel(IJobService jobService, ICacheService cacheService, IProgressService progressService, IDispatcherService dispatcherService, IClientJobScheduler clientJobScheduler,
                             IOpenTabService openTabService, IExportTabViewModel exportTabViewModel)
        {
            this.jobService = jobService;
            this.cacheService = cacheService;
            this.progressService = progressService;
            this.dispatcherService = dispatcherService;
            this.clientJobScheduler = clientJobScheduler;
            this.openTabService = openTabService;
            this.exportTabViewModel = exportTabViewModel;
            // Created here so the collection already exists when OnLoaded subscribes to it and
            // when the label properties read its count.
            SelectedItems = new ObservableCollection<object>();

            OpenJobCommand = new RelayCommand(OpenJob, CanOpenJob);
            CancelJobsCommand = new RelayCommandAsync(CancelJobsAsync, CanCancelJob);
            ClearJobsCommand = new RelayCommand(ClearJobs, CanClearJobs);
            RetryJobsCommand = new RelayCommandAsync(RetryJobsAsync, CanRetryJobs);
        }

        public ICommand OpenJobCommand { get; }
        public ICommand CancelJobsCommand { get; }
        public ICommand ClearJobsCommand { get; }
        public ICommand RetryJobsCommand { get; }
        public IConcurrentObservableCollection<ServerJob> Jobs => clientJobScheduler.Jobs;
        public ObservableCollection<object> SelectedItems { get; }
        /// <summary>
        /// The label is plural only when more than one job is selected. The retry and remove labels
        /// below use the same test written as count &lt;= 1 for the singular form.
        /// </summary>
        public string CancelSelectedTasks => SelectedItems.Count > 1 ? Resources.TaskListControlToolBar_CancelSelectedTasks : Resources.CancelTask;
        public string RetrySelectedTasks => SelectedItems.Count <= 1 ? Resources.RetrySelectedTask : Resources.TaskListControlToolBar_RetrySelectedTasks;
        public string RemoveSelectedTasks => SelectedItems.Count <= 1 ? Resources.RemoveTaskEntry : Resources.TaskListControlToolBar_RemoveSelectedTaskEntries;

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Re-raising property changes on every selection change keeps the count-dependent
            // labels current. The handler is removed on unload, so the selection does not hold
            // this model while it is unloaded.
            SelectedItems.CollectionChanged += OnCollectionChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            SelectedItems.CollectionChanged -= OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertiesChanged();
        }

        #region Cancel Job

        private bool CanCancelJob(ServerJob job)
        {
            // Only jobs in status WaitingForSls or Any can be cancelled. Any other status is
            // rejected before permissions are checked.
            if (job.Status is not JobStatus.WaitingForSls and not JobStatus.Any)
            {
                return false;
            }

            // Permissions are looked up per server. If the job's server has no user permission
            // cache, cancelling is denied.
            if (cacheService.TryGetCache<IUserPermissionCache>(job.ServerId) is not { } userPermissionCache)
            {
                return false;
            }

            // A user who can manage the system may cancel any job. Otherwise the cache's user SID
            // must equal the job owner's SID.
            return userPermissionCache.Permissions.CanManageSystem ||
                   userPermissionCache.UserSid == job.OwnerDto.Sid;
        }

        private bool CanCancelJob()
        {
            // The command is enabled if at least one selected job passes the check above.
            return SelectedItems.Any(item => CanCancelJob((ServerJob) item));
        }

        private Task CancelJobsAsync()
        {
            return progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
                                   {
                                       model.Title = Resources.WorkspacePanelControl_Tasks;
                                       model.Message = Resources.JobTabViewModel_Canceling;
                                       // Only selected jobs whose status is Any or WaitingForSls
                                       // are passed to the job service.
                                       await jobService.CancelJobsAsync(SelectedItems.Cast<ServerJob>().Where(s => s.Status == JobStatus.Any || s.Status == JobStatus.WaitingForSls).ToList(), ct);
                                       // Runs on the UI thread after the service call so that
                                       // command buttons check their can-execute state again
                                       // against the changed job statuses.
                                       dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
                                   },
                UserInteractionTelemetryResources.CancelingSelectedTask
            );
        }

        #endregion

        #region Open Job

        private bool CanOpenJob()
        {
            // Opening is allowed only for exactly one selected job, and only once it has finished.
            if (SelectedItems.Count != 1)
            {
                return false;
            }

            var job = (ServerJob)SelectedItems.Single();
            return JobHelper.IsFinished(job);
        }

        private void OpenJob()
        {
            jobService.OpenJob((ServerJob)SelectedItems.First(), this);
        }

        #endregion

        #region Clear Jobs

        private bool CanClearJobs(object o)
        {
            // Enabled when at least one selected job has finished. Unfinished jobs in the
            // selection are skipped by ClearJobs.
            return SelectedItems.Cast<ServerJob>().Any(j => JobHelper.IsFinished(j));
        }

        private void ClearJobs(object o)
        {
            // The finished jobs are copied to a list first, so the loop does not read from the
            // selection while it removes entries from the scheduler's Jobs collection.
            foreach (var j in SelectedItems.Cast<ServerJob>().Where(j => JobHelper.IsFinished(j)).ToList())
            {
                Jobs.Remove(j);
            }
        }
        #endregion

        #region Retry Jobs

        private bool CanRetryJobs()
        {
            var serverJobs = SelectedItems.Cast<ServerJob>().ToList();
            // Requires a non-empty selection in which every job is Canceled or Failed. For
            // example, one Failed and one Running job gives false.
            if (!serverJobs.Any() || serverJobs.Any(s => s.Status != JobStatus.Canceled && s.Status != JobStatus.Failed))
            {
                return false;
            }

            // All selected jobs must share one result type. Two failed exports pass. One failed
            // export and one canceled incident report fail. This lets the retry path cast every
            // job by the type of the first one.
            return serverJobs.All(s => s.JobResult is ExportJobResultDto) || serverJobs.All(s => s.JobResult is IncidentReportJobResultDto);
        }

        private Task RetryJobsAsync()
        {
            return progressService.ShowProgressWithTelemetryAsync(this, (model, ct) =>
            {
                // Gather the original job requests and bring them into the export tab
                model.Title = Resources.WorkspacePanelControl_Tasks;
                model.Message = Resources.JobsViewModel_Retrying;
                var serverJobs = SelectedItems.Cast<ServerJob>().ToList();
                ServerJob serverJob = serverJobs.First();
                var requests = new List<ExportRequestDto>();
                if (serverJob.JobResult is ExportJobResultDto)
                {
                    // The original requests of all selected export jobs are merged into one list.
                    requests = serverJobs.Select(j => (ExportJobResultDto)j.JobResult).SelectMany(r => r.OriginalRequests).ToList();
                }
                else if (serverJob.JobResult is IncidentReportJobResultDto incidentReportJobResultDto)
                {
                    requests = serverJobs.Select(j => (IncidentReportJobResultDto)j.JobResult).SelectMany(r => r.OriginalRequests).ToList();
                    // Category and description come from the first selected job only, even when
                    // several incident reports are retried together.
                    exportTabViewModel.Category = incidentReportJobResultDto.Category;
                    exportTabViewModel.Description = incidentReportJobResultDto.Description;
                    exportTabViewModel.IsIncidentReportMode = true;
                }

                // The export tab is loaded and opened only when at least one original request was
                // found.
                if (requests.Any())
                {
                    exportTabViewModel.LoadExportRequests(requests, ct);
                    openTabService.OpenExportTab(true);
                }

                // All the work is synchronous, so an already completed task is returned to the
                // progress service.
                return Task.CompletedTask;
            }, UserInteractionTelemetryResources.Retrying);
        }
        #endregion
    }
}
