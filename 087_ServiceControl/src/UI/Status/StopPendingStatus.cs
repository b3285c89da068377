/*
 * Icon status for a stopping service: passes its tooltip and icon to IconStatus with the
 * server-status label and stop-pending text, and disables start, stop and restart.
 */
namespace ServiceControl.UI.Status
{
    using System.Drawing;
    using ServiceControl.Properties;

    internal class StopPendingStatus : IconStatus
    {
        public StopPendingStatus(string iconTooltip, Icon icon)
            : base(iconTooltip, icon, Resources.StatusControl_ServerStatus, Resources.Status_StopPending)
        {
            this.IsStartServiceEnabled = false;
            this.IsStopServiceEnabled = false;
            this.IsRestartServiceEnabled = false;
        }
    }
}
