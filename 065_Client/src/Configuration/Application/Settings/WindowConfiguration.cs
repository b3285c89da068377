using System.Windows;

namespace Client.Configuration.Application.Settings
{
    /// <summary>
    /// A window's place, size and state as kept in the user settings between sessions.
    /// </summary>
    public class WindowConfiguration
    {
        public Point Location { get; set; }

        public Size Size { get; set; }

        public WindowState State { get; set; }

        /// <summary>
        /// Places the window as configured; a missing configuration leaves the window as it is. A minimized window is
        /// restored as normal.
        /// </summary>
        public static void SetToWindow(Window window, WindowConfiguration configuration)
        {
            if (window == null || configuration == null)
            {
                return;
            }

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = configuration.Location.X;
            window.Top = configuration.Location.Y;
            if (configuration.Size.Width > 0 && configuration.Size.Height > 0)
            {
                window.Width = configuration.Size.Width;
                window.Height = configuration.Size.Height;
            }

            window.WindowState = configuration.State == WindowState.Minimized ? WindowState.Normal : configuration.State;
        }

        /// <summary>
        /// The window's normal (restored) place and size with its state; null for no window.
        /// </summary>
        public static WindowConfiguration GetFromWindow(Window window)
        {
            if (window == null)
            {
                return null;
            }

            var bounds = window.RestoreBounds;
            if (bounds.IsEmpty)
            {
                bounds = new Rect(window.Left, window.Top, window.Width, window.Height);
            }

            return new WindowConfiguration
            {
                Location = bounds.Location,
                Size = bounds.Size,
                State = window.WindowState,
            };
        }
    }
}
