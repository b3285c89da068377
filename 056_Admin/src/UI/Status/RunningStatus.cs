/*
 * Tray state for a running service: the text serves as both tooltip and balloon, and only stop and
 * restart are enabled.
 */
namespace Admin.UI.Status
{
    using System.Drawing;

    internal class RunningStatus : IconStatus
    {
        public RunningStatus(string text, Icon icon)
            : base(icon)
        {
            this.BalloonTip = text;
            this.IsStartServiceEnabled = false;
            this.IsStopServiceEnabled = true;
            this.IsRestartServiceEnabled = true;
            this.ToolTip = text;
        }
    }
}
