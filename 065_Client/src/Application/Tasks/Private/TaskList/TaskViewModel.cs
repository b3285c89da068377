/*
 * Presents one server job as a row of a task list, computing every text and flag from the current
 * job object on each read instead of caching values. Update swaps in a newer job object and raises
 * change notifications for all properties, so bindings read the new values again. The internal
 * flags decide which tasks count as successful, which can be shown and which can be cleared.
 */
using System;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI;
using Client.Application.Tasks.Private.Converters;
using WindowsClientApi.Common.LongRunning;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Properties;


namespace Client.Application.Tasks.Private.TaskList
{
    public class TaskViewModel : Notifier, IHelpSource
    {
        ServerJobDto task;
        
        public TaskViewModel(ServerJobDto task)
        {
            Parameter.RequiresNotNull(task);
            this.task = task;
        }

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Uses TasklistText for the status text, not Converter.GetStatusText as the progress
        /// dialog does, so the list and the dialog may word a status differently.
        /// </summary>
        public string StatusText { get { return TasklistText.GetStatusText(this.task.Status); } }

        public JobStatusDto Status { get { return this.task.Status; } }
        
        /// <summary>
        /// Passes false where the progress dialog title passes true, so the list can show a
        /// different form of the job type text.
        /// </summary>
        public string JobTypeText { get { return Converters.JobTypeText.GetText(this.task.JobType, false); } }

        public string StartTime
        {
            get
            {
                var convertedTime = CommonGuiMethods.ConvertToLocalTime(this.task.StartedTime);

                // A start time that cannot be converted gives null, and the text is formatted in
                // the current culture.
                return (convertedTime != null) ? convertedTime.Value.ToString(System.Globalization.CultureInfo.CurrentCulture) : null;
            }
        }

        public DateTime AddedTime { get { return this.task.AddedTime; } }

        public string Owner { get { return Converter.GetUserAndDomainText(this.task.JobOwner); } }
        
        public int Progress { get { return this.task.Progress; } }

        /// <summary>
        /// The bar shows only for Running or Imported jobs.
        /// </summary>
        public Visibility ProgressBarVisibility { get { return Converter.GetStatusVisibility(this.task.Status); } }

        public string ServerName { get { return this.task.ServerName; } }

        public string HelpIdentifier { get { return "AlarmsAndTasks"; } }

        #endregion

        #region INTERNAL PROPERTIES

        internal ServerJobDto Task { get { return this.task; } }
        
        internal Guid Id { get { return this.task.Id; } }

        internal KnownJobType JobType {get { return this.task.JobType; }}

        internal bool IsRunning { get { return this.task.IsRunning; } }

        internal bool IsFinished { get { return this.task.IsFinished; } }

        /// <summary>
        /// A job that finished during a reconnect counts as successful, but a job canceled or
        /// finished with errors does not.
        /// </summary>
        internal bool IsSuccessful { get { return this.task.Status == JobStatusDto.Finished || this.task.Status == JobStatusDto.FinishedDuringReconnect; } }

        /// <summary>
        /// FinishedDuringReconnect tasks are excluded even though IsFinished may be true for them.
        /// </summary>
        internal bool IsShowable { get { return (IsRunning || IsFinished) && !(Status == JobStatusDto.FinishedDuringReconnect); } }

        /// <summary>
        /// Scheduled, running, canceling and no-contact tasks cannot be cleared.
        /// </summary>
        internal bool IsClearable { get { return this.task.Status == JobStatusDto.Finished || this.task.Status == JobStatusDto.FinishedWithError || this.task.Status == JobStatusDto.FinishedDuringReconnect  || this.task.Status == JobStatusDto.Canceled; } }
        #endregion

        #region INTERNAL METHODS

        /// <summary>
        /// The new job object must not be null; it replaces the old one entirely rather than being
        /// merged into it.
        /// </summary>
        internal void Update(ServerJobDto updatedTask)
        {
            Parameter.RequiresNotNull(updatedTask);
            this.task = updatedTask;
            NotifyAllPropertiesChanged();
        }

        #endregion
    }
}
