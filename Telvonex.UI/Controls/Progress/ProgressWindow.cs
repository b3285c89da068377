using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// The window a running piece of work is shown in: title, message, a running bar and Cancel.
    /// </summary>
    internal class ProgressWindow : Window
    {
        private bool closed;

        public ProgressWindow(ProgressViewModel model, CancellationTokenSource cancellation, Window owner)
        {
            this.DataContext = model;
            this.Owner = owner;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            this.SetBinding(TitleProperty, new System.Windows.Data.Binding(nameof(ProgressViewModel.Title)));

            var message = new TextBlock { Margin = new Thickness(12), MinWidth = 300 };
            message.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(ProgressViewModel.Message)));
            var cancel = new Button { Content = "Cancel", Margin = new Thickness(12), HorizontalAlignment = HorizontalAlignment.Right, IsCancel = true };
            cancel.Click += (s, e) => cancellation.Cancel();

            var panel = new StackPanel();
            panel.Children.Add(message);
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 8, Margin = new Thickness(12, 0, 12, 0) });
            panel.Children.Add(cancel);
            this.Content = panel;
            this.Closed += (s, e) => this.closed = true;
        }

        public new void Close()
        {
            if (!this.closed && this.IsVisible)
            {
                base.Close();
            }
        }
    }
}
