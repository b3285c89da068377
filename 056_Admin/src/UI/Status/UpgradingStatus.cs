/*
 * Animated tray state for database maintenance. It cycles through the given icons at the given
 * interval and disables every service command. Its tooltip is derived from the upgrade mode it was
 * built with.
 */
namespace Admin.UI.Status
{
    using System;
    using System.Drawing;
    using Components.StatusReceiving;
    using Properties;

    internal class UpgradingStatus : IconStatus
    {
        private readonly UpgradeStatus upgradeStatus;

        public UpgradingStatus(UpgradeStatus upgradeStatus, Icon[] icons, TimeSpan animationInterval)
            : base(icons, animationInterval)
        {
            this.upgradeStatus = upgradeStatus;
            this.IsStartServiceEnabled = false;
            this.IsStopServiceEnabled = false;
            this.IsRestartServiceEnabled = false;
        }

        public string ToolTip
        {
            get
            {
                // Recomputed on each read; modes other than BackingUp and Upgrading fall through
                // the switch and yield an empty tooltip.
                var result = string.Empty;

                switch (this.upgradeStatus.Mode)
                {
                    case UpgradeMode.BackingUp:
                        result = Resources.NotifyIcon_ToolTip_DatabaseBackup;
                        break;
                    case UpgradeMode.Upgrading:
                        result = Resources.NotifyIcon_ToolTip_Upgrading;
                        break;
                }

                return result;
            }
        }
    }
}
