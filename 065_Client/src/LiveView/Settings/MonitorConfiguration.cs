namespace Client.LiveView.Settings
{
    /// <summary>
    /// Defines the configurations of one monitor.
    /// </summary>
    public class MonitorConfiguration
    {
        /// <summary>
        /// The index of the screen
        /// </summary>
        public int ScreenIndex { get; set; }

        /// <summary>
        /// The layout item's id
        /// </summary>
        public int LayoutItemId { get; set; }
    }
}
