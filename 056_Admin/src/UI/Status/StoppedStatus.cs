/*
 * Tray state for a stopped service: the text is both tooltip and balloon, and only start is
 * enabled.
 */
namespace Admin.UI.Status
{
    using System.Drawing;

    internal class StoppedStatus : IconStatus
    {
        public StoppedStatus(string text, Icon icon)
            : base(icon)
        {
            this.BalloonTip = text;
            this.IsStartServiceEnabled = true;
            this.IsStopServiceEnabled = false;
            this.IsRestartServiceEnabled = false;
            this.ToolTip = text;
        }
    }
}
