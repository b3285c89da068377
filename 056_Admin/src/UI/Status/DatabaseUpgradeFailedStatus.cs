/*
 * Describes the tray state after a failed database upgrade. It shows one static icon and uses the
 * given text as both tooltip and balloon, under a fixed title with a warning icon. Every service
 * command is disabled.
 */
namespace Admin.UI.Status
{
    using System.Drawing;
    using System.Windows.Forms;
    using Properties;

    internal class DatabaseUpgradeFailedStatus : IconStatus
    {
        public DatabaseUpgradeFailedStatus(string text, Icon icon)
            : base(icon)
        {
            this.BalloonTip = text;
            this.IsStartServiceEnabled = false;
            this.IsStopServiceEnabled = false;
            this.IsRestartServiceEnabled = false;
            this.ToolTip = text;
            this.BalloonTipTitle = Resources.UpgradeNotificationService_DatabaseUpgradeFailed;
            this.BalloonTipIcon = ToolTipIcon.Warning;
        }
    }
}
