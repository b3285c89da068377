namespace Client.Common.UI.Controls
{
    using System;

    /// <summary>
    /// Tells when the display is turned off or on, so video views stop reconnecting while nobody can see them.
    /// The display's power state comes from Windows power setting notifications, which this build can't receive,
    /// so nothing is told here.
    /// </summary>
    public static class DisplayStateMonitor
    {
        public static event EventHandler<DisplayStateEventArgs> DisplayStateChanged;
    }
}
