namespace Client.Application.Alarms
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.UI.Modules.Progress;
    using Telvonex.UI.Mvvm;
	
    using CA.Core.OS;

    using Client.Properties;


    /// <summary>
    /// The export alarm list task.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "FxCop warns here about StreamWriter - but it is not a field. Probably FxCop bug.")]
    public class ExportAlarmListTask : AsyncTask
    {
        #region Constants

        /// <summary>
        /// The separator.
        /// </summary>
        private const string Separator = ", ";

        #endregion

        #region Fields

        /// <summary>
        ///     The owner.
        /// </summary>
        private readonly Window owner;

        /// <summary>
        /// The path.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// The alarms.
        /// </summary>
        private readonly System.Collections.IList alarms;

        /// <summary>
        /// The view service.
        /// </summary>
        private readonly IViewService viewService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportAlarmListTask"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="alarms">
        /// The alarms.
        /// </param>
        /// <param name="path">
        /// The path.
        /// </param>
        public ExportAlarmListTask(Window owner, string path, System.Collections.IList alarms)
            : base(null)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            this.owner = owner;
            this.path = path;
            this.alarms = alarms;

            // Math.Max(1, ...) keeps the estimate positive for an empty list; for example, 2000
            // alarms give 10 seconds.
            this.viewService = ServiceLocator.Get<IViewService>();

            //// 5 msec per log produced - is pretty much an estimation
            this.EstimatedDuration = TimeSpan.FromSeconds(Math.Max(1, alarms.Count) * 0.005);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The method executed when AsyncTaskBase.BeginTask() is called on any instance of an AsyncTaskBase- derived class. 
        ///     You should not use this method directly, use BeginTask(), there it handles all logic around task execution, including logging and notification of completion
        /// </summary>
        /// <returns>
        /// <see cref="AsyncTaskCompletedEventArgs" />, an event args object describing the result of the task execution
        /// </returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // The whole file is built in memory and written once at the end, so a cancelled export
            // leaves an empty file rather than a partial list.
            this.PostProgress(0);
            using (TextWriter writer = new StreamWriter(this.path))
            {
                var builder = new StringBuilder();
                builder.Append(Resources.Time);
                builder.Append(Separator);
                builder.Append(Resources.Title);
                builder.Append(Separator);
                builder.Append(Resources.Description);
                builder.Append(writer.NewLine);

                foreach (AlarmDO log in this.alarms)
                {
                    // Each alarm's properties are read on that alarm's dispatcher thread, which
                    // blocks this worker until the row has been appended.
                    log.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new ThreadStart(
                            delegate
                                {
                                    builder.Append(log.LocalTimestamp.ToString());
                                    builder.Append(Separator);
                                    builder.Append(log.UITitle);
                                    builder.Append(Separator);
                                    builder.Append(log.Description);
                                    builder.Append(writer.NewLine);
                                }));

                    // Cancellation and progress are checked only at every 500th item; IndexOf is a
                    // linear search, so each check scans the list.
                    if (this.alarms.IndexOf(log) % 500 == 0)
                    {
                        if (this.IsCancelEnforced)
                        {
                            return new AsyncTaskCompletedEventArgs(null, true, null);
                        }

                        // Progress is a percentage of items processed; for example, index 1500 of
                        // 3000 items posts 50.
                        this.PostProgress((int)(100.0 * this.alarms.IndexOf(log) / this.alarms.Count));
                    }
                }

                // A cancel requested after the last checkpoint is honoured here, before anything
                // is written.
                if (this.IsCancelEnforced)
                {
                    return new AsyncTaskCompletedEventArgs(null, true, null);
                }

                writer.WriteLine(builder);
            }

            if (!this.IsCancelEnforced)
            {
                // The completion prompt needs the UI thread; Invoke blocks the worker until the
                // user answers.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new ThreadStart(
                        delegate
                            {
                                if (this.viewService.ShowMessageBox(this.owner, Resources.Export_ExportFinished, Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                                {
                                    Client.Common.OS.ShellProcess.Start(
                                        Path.GetDirectoryName(this.path),
                                        this.owner,
                                        Resources.FailedBrowsing,
                                        Resources.Export);
                                }
                            }));
            }

            return new AsyncTaskCompletedEventArgs(null, this.IsCancelEnforced, null);
        }

        #endregion
    }
}
