/*
 * Backs a progress dialog that follows one job by id through the server job cache and closes
 * itself when the job ends or the user acts. OnLoaded subscribes to JobsChanged, reads the job
 * once, and closes right away if the job is missing or already done. After that, each change event
 * replaces the stored task and refreshes every bound property. Every close path goes through
 * SetDialogResult, which unsubscribes and executes the dialog result once on the UI thread: false
 * for a confirmed cancel, true otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CA.Core.Text.FormattingTools;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Tasks.Private.Converters;
using WindowsClientApi.Common.LongRunning;
using Client.Properties;

namespace Client.Application.Tasks.Private.TaskList
{
    /// <summary>
    ///     ViewModel for dialog shown while waiting for a task which will open another dialog as a result
    /// </summary>
    public class TaskProgressDialogViewModel : DialogViewModelBase
    {
        readonly IDispatcherService dispatcherService;
        readonly IServerJobCache serverJobCache;
        readonly IViewService viewService;
        readonly Guid taskId;
        /// <summary>
        /// Null until OnLoaded finds the job, so each property getter returns an empty value in
        /// that case.
        /// </summary>
        ServerJobDto task;
        /// <summary>
        /// Guards SetDialogResult so only the first close request is acted on.
        /// </summary>
        bool isDialogResultSet;

        public TaskProgressDialogViewModel(IServerJobCache serverJobCache, IDispatcherService dispatcherService, IViewService viewService, Guid taskId, Func<bool> canExecute = null)
        {
            this.serverJobCache = serverJobCache;
            this.taskId = taskId;

            this.dispatcherService = dispatcherService;
            this.viewService = viewService;

            // With no canExecute supplied, cancelling is always allowed.
            this.CancelCommand = new RelayCommand(CancelTask, canExecute ?? (() => true));
            this.MinimizeCommand = new RelayCommand(this.MinimizeDialog);
        }

        /// <summary>
        ///     Go and get the dependencies from the service locator.
        /// </summary>
        public TaskProgressDialogViewModel(Guid taskId, Func<bool> canExecute)
            : this(ServiceLocator.Get<IServerJobCache>(), ServiceLocator.Get<IDispatcherService>(), ServiceLocator.Get<IViewService>(), taskId, canExecute)
        { }

        public int Progress
        {
            get
            {
                if (null == this.task)
                {
                    return 0;
                }

                return this.task.Progress;
            }
        }

        public string Status
        {
            get
            {
                if (null == this.task)
                {
                    return string.Empty;
                }

                return Converter.GetStatusText(this.task.Status);
            }
        }

        public string Title
        {
            get
            {
                if (null == this.task)
                {
                    return String.Empty;
                }
                
                string jobTypeText = JobTypeText.GetText(this.task.JobType, true);
                
                // Server name display is switched on by the owner through the internal
                // IsTitleShowingServerName property; by default only the job type text is shown.
                if (false == this.IsTitleShowingServerName)
                {
                    return jobTypeText;
                }
                                               
                // Formats the job type text and the job's server name into the localized title
                // pattern.
                return StringFormat.CurrentCulture(Resources.TaskProgressDialogViewModel_TitleFormat, jobTypeText, this.task.ServerName);
            }
        }

        public string AutomationId
        {
            get
            {
                if (null == this.task)
                {
                    return string.Empty;
                }

                // Throws ArgumentException for job types that AutomationIdText does not list.
                return AutomationIdText.GetAutomationId(this.task.JobType);
            }
        }

        public ICommand CancelCommand { get; private set; }

        public ICommand MinimizeCommand { get; private set; }

        #region Internal use

        internal bool IsTitleShowingServerName { get; set; }

        #endregion

        public override void OnLoaded()
        {
            // Subscribing before reading the cache means an update that arrives between the two
            // steps is still seen.
            this.serverJobCache.JobsChanged += HandleJobsChanged;

            this.task = this.serverJobCache.TryGetJob(this.taskId);

            // A job that is missing from the cache, or already ended, closes the dialog
            // immediately with result true, the same result as minimizing.
            if (null == this.task || IsTaskFinished(this.task))
            {
                SetDialogResult(true);
                return;
            }

            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// The user must confirm with Yes. The job itself is not touched here; the dialog only
        /// closes with result false, and the code that receives the result acts on it.
        /// </summary>
        void CancelTask()
        {
            if (viewService.ShowMessageBox(this, Resources.TaskProgressDialog_Cancel_Warn, Resources.LongRunningJob_Cancel_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                LogTaskMessage("ControlEvent - Cancel task", this.task);

                SetDialogResult(false);
            }
        }

        void MinimizeDialog(object obj)
        {
            LogTaskMessage("ControlEvent - Minimize button clicked", this.task);
            SetDialogResult(true);
        }

        /// <summary>
        /// Change events can carry many jobs, so only the one with this dialog's id is used, and
        /// events without it are ignored.
        /// </summary>
        void HandleJobsChanged(object sender, JobsChangedEventArgs e)
        {
            ServerJobDto myTask = e.Jobs.FirstOrDefault(job => job.Id == this.taskId);

            if (null != myTask)
            {
                LogTaskMessage("OnTaskChanged - Updating task", myTask);
                this.task = myTask;
                NotifyAllPropertiesChanged();

                // Properties are refreshed before closing, so bindings show the final state when
                // the dialog closes.
                if (IsTaskFinished(myTask))
                {
                    LogTaskMessage("OnTaskChanged - Task is finished -> close dialog", myTask);
                    SetDialogResult(true);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. Once the flag is set, later calls do
        /// nothing; for example, a finish event that arrives after Minimize neither closes again
        /// nor unsubscribes a second time.
        /// </summary>
        void SetDialogResult(bool result)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (!this.isDialogResultSet)
                {
                    LogTaskMessage("SetDialogResult Result=" + result, this.task);
                    this.serverJobCache.JobsChanged -= HandleJobsChanged;
                    this.DialogResultCommand.Execute(result);
                    this.isDialogResultSet = true;
                }
            });
        }

        /// <summary>
        /// NoContactWithServer counts as finished here, but FinishedDuringReconnect does not, so a
        /// job in that status leaves the dialog open.
        /// </summary>
        static bool IsTaskFinished(ServerJobDto task)
        {
            return task.Status == JobStatusDto.Canceled || task.Status == JobStatusDto.Finished || task.Status == JobStatusDto.FinishedWithError || task.Status == JobStatusDto.NoContactWithServer;
        }

        /// <summary>
        /// A null task, as when OnLoaded finds no job, is logged without its fields.
        /// </summary>
        static void LogTaskMessage(string message, ServerJobDto task)
        {
            if (null != task)
            {
                Log.Info("{0}: ID={1} Type={2} Status={3} Progress={4}.", message, task.Id, task.JobType, task.Status, task.Progress);
            }
            else
            {
                Log.Info("{0}: task=null.", message);
            }
        }
    }
}
