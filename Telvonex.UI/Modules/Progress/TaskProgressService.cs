using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// The progress dialog of <see cref="ITaskProgressService"/>: returns once the task has ended; a task that
    /// failed is told with the options' failed message, when they have one.
    /// </summary>
    public class TaskProgressService : ITaskProgressService
    {
        private readonly IViewService viewService;

        public TaskProgressService(IViewService viewService)
        {
            this.viewService = viewService;
        }

        public void ShowProgress(object owner, Task task, TaskProgressOptions options, UncertainProgressFaker progressFaker, CancellationTokenSource cancellationTokenSource = null)
        {
            if (!task.IsCompleted)
            {
                ShowDialog(owner, task, options, progressFaker, cancellationTokenSource);
            }

            if (task.IsFaulted && !string.IsNullOrEmpty(options.FailedMessage))
            {
                viewService.ShowMessageBox(owner, options.FailedMessage, options.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ShowDialog(object owner, Task task, TaskProgressOptions options, UncertainProgressFaker progressFaker, CancellationTokenSource cancellationTokenSource)
        {
            var progressBar = new ProgressBar { Height = 8, Margin = new Thickness(12, 0, 12, 0), IsIndeterminate = progressFaker == null };
            var cancel = new Button
            {
                Content = "Cancel",
                Margin = new Thickness(12),
                HorizontalAlignment = HorizontalAlignment.Right,
                IsCancel = true,
                IsEnabled = cancellationTokenSource != null
            };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = options.Description, Margin = new Thickness(12), MinWidth = 300 });
            panel.Children.Add(progressBar);
            panel.Children.Add(cancel);

            var ownerWindow = viewService.FindOwnerWindow(owner);
            var window = new Window
            {
                Title = options.Title,
                Content = panel,
                Owner = ownerWindow,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = ownerWindow != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };

            var ended = false;
            var watch = Stopwatch.StartNew();
            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Normal, (s, e) =>
            {
                progressBar.Value = progressFaker?.GetProgress(watch.Elapsed, options.ExpectedSeconds) ?? 0;
            }, window.Dispatcher);

            cancel.Click += (s, e) => cancellationTokenSource?.Cancel();
            // Closing the dialog before the task ended only asks the task to stop; the dialog stays until it has.
            window.Closing += (s, e) =>
            {
                if (!ended)
                {
                    e.Cancel = true;
                    cancellationTokenSource?.Cancel();
                }
            };
            task.ContinueWith(
                t => window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ended = true;
                    timer.Stop();
                    if (window.IsVisible)
                    {
                        window.Close();
                    }
                })),
                TaskScheduler.Default);

            timer.Start();
            if (!task.IsCompleted)
            {
                window.ShowDialog();
            }

            timer.Stop();
        }
    }
}
