/*
 * Icon status used while an upgrade runs. It passes an icon array and an interval to IconStatus's
 * array-based constructor and disables start, stop and restart. Its tooltip is derived from the
 * stored upgrade status when read.
 */
namespace ServiceControl.UI.Status
{
    using Components.StatusReceiving;
    using System;
    using System.Drawing;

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

        /// <summary>
        /// BackingUp gives the database-backup tooltip and Upgrading gives the upgrading tooltip;
        /// any other mode gives an empty string.
        /// </summary>
        public string ToolTip
        {
            get
            {
                var toolTip = string.Empty;

                switch(this.upgradeStatus.Mode)
                {
                    case UpgradeMode.BackingUp:
                        toolTip = Properties.Resources.NotifyIcon_ToolTip_DatabaseBackup;
                        break;
                    case UpgradeMode.Upgrading:
                        toolTip = Properties.Resources.NotifyIcon_ToolTip_Upgrading;
                        break;
                }

                return toolTip;
            }
        }
    }
}
