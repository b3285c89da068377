/*
 * Shows the progress and outcome of a Task. Assigning Task fires OnTaskChanged, which starts
 * UpdateAsync. UpdateAsync marks the control busy, copies ProgressText into the private Text
 * property and awaits the task. It then either clears both, or, on failure, sets IsInProgress
 * false and replaces Text with a resource message chosen by the exception type. Reassigning Task
 * starts a new UpdateAsync while earlier runs may still be awaiting, so each run keeps its own
 * copy of the task to compare with the current one.
 */
namespace Client.Common.UI.Controls
{
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Defines a progress control for a <see cref="Task"/>.
    /// </summary>
    public class TaskProgressControl : Control
    {
        /// <summary>
        /// Identifies the <see cref="Task"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TaskProperty;

        /// <summary>
        /// Identifies the <see cref="ProgressText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ProgressTextProperty;

        /// <summary>
        /// Private state the control sets for itself; callers supply only Task and ProgressText.
        /// </summary>
        private static readonly DependencyProperty IsInProgressProperty;
        private static readonly DependencyProperty TextProperty;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static TaskProgressControl()
        {
            TaskProperty = DependencyProperty.Register(nameof(Task), typeof(Task), typeof(TaskProgressControl),
                new PropertyMetadata(OnTaskChanged));

            ProgressTextProperty = DependencyProperty.Register(nameof(ProgressText), typeof(string),
                typeof(TaskProgressControl), new PropertyMetadata(null));

            IsInProgressProperty = DependencyProperty.Register(nameof(IsInProgress), typeof(bool),
                typeof(TaskProgressControl), new PropertyMetadata(false));

            TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
                typeof(TaskProgressControl), new PropertyMetadata(null));

            // Makes WPF look up the default style keyed by this type instead of the base Control
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TaskProgressControl),
                new FrameworkPropertyMetadata(typeof(TaskProgressControl)));
        }

        /// <summary>
        /// Gets or sets the task.
        /// </summary>
        public Task Task
        {
            get { return (Task)GetValue(TaskProperty); }
            set { SetValue(TaskProperty, value); }
        }

        /// <summary>
        /// Gets or sets the progress text.
        /// </summary>
        public string ProgressText
        {
            get { return (string)GetValue(ProgressTextProperty); }
            set { SetValue(ProgressTextProperty, value); }
        }

        private bool IsInProgress
        {
            get { return (bool)GetValue(IsInProgressProperty); }
            set { SetValue(IsInProgressProperty, value); }
        }

        private string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Returns void because property-changed callbacks must, so an exception escaping
        /// UpdateAsync is raised on the synchronization context instead of being observed here.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Telvonex.Analyzers", "AX1005", Justification = "Legacy code")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1010:AsyncMethodsShouldReturnAwaitable", Justification = "Legacy code")]
        private static async void OnTaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (TaskProgressControl)d;
            await control.UpdateAsync();
        }

        private async Task UpdateAsync()
        {
            IsInProgress = true;
            // Text shows ProgressText for as long as the awaited task is running.
            Text = ProgressText;

            // Snapshot of the task this run awaits, so a failure can tell whether Task has since
            // been replaced.
            var localTask = Task;
            // Clearing Task resets the control to idle with no text.
            if (null == localTask)
            {
                Text = null;
                IsInProgress = false;
                return;
            }

            try
            {
                try
                {
                    await localTask;
                    Text = null;
                    IsInProgress = false;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // If Task was reassigned during the await, the newer run owns Text and
                    // IsInProgress, so this stale failure leaves them alone.
                    if (localTask != Task)
                    {
                        // A different task was set, so ignore.
                        return;
                    }

                    IsInProgress = false;
                    // Rethrowing hands the failure to the outer handlers, which map its type to a
                    // message; the inner catch only applies the replacement check first.
                    throw;
                }
            }
            catch (TimeoutException)
            {
                Text = Properties.Resources.TaskProgressControl_OperationTimedOut;
            }
            catch (CommunicationException)
            {
                Text = Properties.Resources.TaskProgressControl_UnableToContactServer;
            }
            catch (OperationCanceledException)
            {
                // OperationCanceledException also covers TaskCanceledException, so a cancelled
                // task lands here.
                Text = Properties.Resources.TaskProgressControl_OperationCanceled;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Fallback for any other failure the filter accepts; exceptions it rejects escape
                // to OnTaskChanged.
                Text = Properties.Resources.TaskProgressControl_UnknownErrorOccurred;
            }
        }
    }
}
