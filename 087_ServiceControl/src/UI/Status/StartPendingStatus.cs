/*
 * Status while the service is starting: the balloon says start pending, and start, stop and
 * restart are all disabled.
 */
namespace ServiceControl.UI.Status
{
    using System.Drawing;
    using Properties;

    internal class StartPendingStatus : IconStatus
    {
        public StartPendingStatus(string iconTooltip, Icon icon) : base(iconTooltip, icon, Resources.StatusControl_ServerStatus, Resources.Status_StartPending)
        {
            IsStartServiceEnabled = false;
            IsStopServiceEnabled = false;
            IsRestartServiceEnabled = false;
        }
    }
}
