/*
 * Tray state while the service is starting: the text is both tooltip and balloon, and start, stop
 * and restart are all disabled.
 */
namespace Admin.UI.Status
{
    using System.Drawing;

    internal class StartPendingStatus : IconStatus
    {
        public StartPendingStatus(string text, Icon icon)
            : base(icon)
        {
            this.BalloonTip = text;
            this.IsStartServiceEnabled = false;
            this.IsStopServiceEnabled = false;
            this.IsRestartServiceEnabled = false;
            this.ToolTip = text;
        }
    }
}
