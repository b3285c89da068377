using System.Windows;

namespace Client.Tabs.Monitor
{
    /// <summary>
    /// Event data carrying the window the event relates to.
    /// </summary>
    public class MonitorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorEventArgs"/> class.
        /// </summary>
        public MonitorEventArgs(Window window)
        {
            Window = window;
        }

        public Window Window { get; }
    }
}
