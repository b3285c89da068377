/*
 * Icon status for a stopped service: passes its tooltip and icon to IconStatus with the
 * server-status label and stopped text; only start stays enabled.
 */
namespace ServiceControl.UI.Status
{
    using System.Drawing;
    using ServiceControl.Properties;

    internal class StoppedStatus : IconStatus
    {
        public StoppedStatus(string iconTooltip, Icon icon)
            : base(iconTooltip, icon, Resources.StatusControl_ServerStatus, Resources.Status_Stopped)
        {
            this.IsStartServiceEnabled = true;
            this.IsStopServiceEnabled = false;
            this.IsRestartServiceEnabled = false;
        }
    }
}
