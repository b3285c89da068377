/*
 * Status for a failed database upgrade: the given text is both tooltip and balloon body, every
 * service action is disabled, and the balloon shows a warning icon.
 */
namespace ServiceControl.UI.Status
{
    using System.Drawing;
    using System.Windows.Forms;

    internal class DatabaseUpgradeFailedStatus : IconStatus
    {
        public DatabaseUpgradeFailedStatus(string text, Icon icon) : base(text, icon,
            Properties.Resources.UpgradeStatus_DatabaseUpgradeFailed, text)
        {
            IsStartServiceEnabled = false;
            IsStopServiceEnabled = false;
            IsRestartServiceEnabled = false;

            BalloonTipIcon = ToolTipIcon.Warning;
        }
    }
}
