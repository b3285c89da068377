/*
 * Exports a list of log entries to a comma-separated text file on a background task, then offers
 * to open the folder holding it. The worker builds a header row whose columns depend on the
 * category and user flags, appends one row per entry by running on each entry's dispatcher, and
 * writes all the text in one call at the end. Cancellation is checked and progress posted every
 * 500 entries, and once more after the loop. The closing prompt is queued on the application
 * dispatcher so the worker returns without waiting for the user.
 */
namespace Client.Logs.WorkspaceLog.Private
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
    using Shell = Client.Common.OS.ShellProcess;

    /// <summary>
    /// The log exporter task.
    /// </summary>
    public class ExportLogListTask : AsyncTask
    {
        #region Constants

        /// <summary>
        /// The separator.
        /// </summary>
        private const string Separator = ", ";

        #endregion

        #region Fields

        /// <summary>
        /// The owner.
        /// </summary>
        private readonly Window owner;

        /// <summary>
        /// The path.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// The logs.
        /// </summary>
        private readonly System.Collections.IList logs;

        /// <summary>
        /// Indicates whether the report should include user information.
        /// </summary>
        private readonly bool includeUser;

        /// <summary>
        /// Indicates whether the report should include log category information.
        /// </summary>
        private readonly bool includeCategory;

        /// <summary>
        /// The view service.
        /// </summary>
        private readonly IViewService viewService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportLogListTask"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="includeUser">
        /// The include User.
        /// </param>
        /// <param name="includeCategory">
        /// The include Category.
        /// </param>
        /// <param name="logs">
        /// The logs.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// owner
        /// </exception>
        public ExportLogListTask(Window owner, string path, bool includeUser, bool includeCategory, System.Collections.IList logs)
            : base(null)
        {
            // Only owner is checked; logs is dereferenced straight away for the duration estimate.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // The view service is resolved once here and later used from the UI thread for the
            // prompt.
            this.viewService = ServiceLocator.Get<IViewService>();
            this.owner = owner;
            this.path = path;
            this.logs = logs;
            this.includeUser = includeUser;
            this.includeCategory = includeCategory;

            //// 5 msec per log produced - is pretty much an estimation
            this.EstimatedDuration = TimeSpan.FromSeconds(Math.Max(logs.Count, 1) * 0.005);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The export the log.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            this.PostProgress(0);
            // The writer creates or overwrites the file at path and is disposed on every exit from
            // this block, including the early cancel returns.
            using (TextWriter writer = new StreamWriter(this.path))
            {
                // Text accumulates in memory and is written only at the end, so nothing reaches
                // the file until the loop finishes uncancelled.
                var builder = new StringBuilder();
                builder.Append(Resources.Time);
                // Header columns mirror the row columns below; with both flags false the header is
                // just time and description.
                if (this.includeCategory)
                {
                    builder.Append(Separator);
                    builder.Append(Resources.Category);
                }

                builder.Append(Separator);
                builder.Append(Resources.Description);
                if (this.includeUser)
                {
                    builder.Append(Separator);
                    builder.Append(Resources.User);
                    builder.Append(Separator);
                    builder.Append(Resources.Computer);
                    builder.Append(Separator);
                    builder.Append(Resources.Windows_User);
                }

                builder.Append(writer.NewLine);

                // Each item is cast to LogDO, so an item of another type throws here.
                foreach (LogDO log in this.logs)
                {
                    // Must do this in dispatcher thread to access log.Dispatcher
                    log.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new ThreadStart(() =>
                        {
                            // Invoke blocks the worker until this runs, so rows keep list order
                            // and the builder is never touched by two threads at once.
                            builder.Append(log.LocalTimestamp.ToString());
                            if (this.includeCategory)
                            {
                                builder.Append(Separator);
                                builder.Append(log.Category);
                            }

                            builder.Append(Separator);
                            builder.Append(log.Description);
                            if (this.includeUser)
                            {
                                builder.Append(Separator);
                                builder.Append(log.UserName);
                                builder.Append(Separator);
                                builder.Append(log.ComputerName);
                                builder.Append(Separator);
                                builder.Append(log.WindowsUser);
                            }

                            builder.Append(writer.NewLine);
                        }));

                    // Checkpoints fall on indexes 0, 500, 1000 and so on; with 1200 entries
                    // progress posts 0, 41 and 83. IndexOf returns the first match, so a repeated
                    // entry reports its first index.
                    if (this.logs.IndexOf(log) % 500 == 0)
                    {
                        if (this.IsCancelEnforced)
                        {
                            // Returning here closes the writer before the builder is written.
                            return new AsyncTaskCompletedEventArgs(null, true, null);
                        }

                        this.PostProgress((int)(100.0 * this.logs.IndexOf(log) / this.logs.Count));
                    }
                }

                // Catches a cancel requested after the last checkpoint, for example between index
                // 1000 and 1199.
                if (this.IsCancelEnforced)
                {
                    return new AsyncTaskCompletedEventArgs(null, true, null);
                }

                // WriteLine on the builder writes its text plus one more line terminator.
                writer.WriteLine(builder);
            }

            if (!this.IsCancelEnforced)
            {
                // BeginInvoke queues the prompt without waiting, so the result is returned while
                // the message box may still be open.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                new Action(() => { this.AskOpenExportFolder(); }));
            }

            // The cancel flag is read again, so a cancel arriving after the write is still
            // reported as cancelled.
            return new AsyncTaskCompletedEventArgs(null, this.IsCancelEnforced, null);
        }

        /// <summary>
        /// Prompt the user to open the export folder.
        /// </summary>
        private void AskOpenExportFolder()
        {
            MessageBoxResult messageBoxResult = this.viewService.ShowMessageBox(
                this.owner, 
                Resources.Export_ExportFinished, 
                Resources.Export, 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Information);
            // Only a Yes answer opens the folder; No or closing the box does nothing.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // Opens the directory part of path, passing resource strings used for a browsing
                // failure message and its title.
                Shell.Start(Path.GetDirectoryName(this.path), this.owner, Resources.FailedBrowsing, Resources.Export);
            }
        }

        #endregion
    }
}
