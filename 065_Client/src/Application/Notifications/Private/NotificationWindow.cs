using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Client.Application.Notifications.Private
{
    /// <summary>
    /// A small topmost window in the lower right corner of the work area, stacked above the notifications already
    /// shown. A click activates it (runs the callback) and closes it; otherwise it closes by itself after a while.
    /// </summary>
    public class NotificationWindow : Window
    {
        private static readonly TimeSpan DisplayTime = TimeSpan.FromSeconds(10);
        private const double NotificationWidth = 320;
        private const double NotificationHeight = 90;
        private const string ScreenKey = "Primary";

        private readonly INotificationWindowStackService stackService;
        private readonly Action afterActivate;
        private readonly DispatcherTimer closeTimer;

        public NotificationWindow(Notification notification, Action afterActivate, INotificationWindowStackService stackService)
        {
            this.stackService = stackService;
            this.afterActivate = afterActivate;

            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Width = NotificationWidth;
            Height = NotificationHeight;
            Content = new StackPanel
            {
                Margin = new Thickness(10),
                Children =
                {
                    new TextBlock { Text = notification.Title, FontWeight = FontWeights.Bold, TextTrimming = TextTrimming.CharacterEllipsis },
                    new TextBlock { Text = notification.Message, TextWrapping = TextWrapping.Wrap },
                },
            };

            var offset = stackService.Register(this, ScreenKey, NotificationHeight);
            var workArea = SystemParameters.WorkArea;
            Left = workArea.Right - NotificationWidth;
            Top = workArea.Bottom - NotificationHeight - offset;

            closeTimer = new DispatcherTimer { Interval = DisplayTime };
            closeTimer.Tick += (sender, e) => Close();
            closeTimer.Start();
        }

        /// <summary>
        /// Moves the window down by the height freed below it.
        /// </summary>
        public void ShiftDown(double height)
        {
            Dispatcher.BeginInvoke(new Action(() => Top += height));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            afterActivate?.Invoke();
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            closeTimer.Stop();
            stackService.Unregister(this);
            base.OnClosed(e);
        }
    }
}
