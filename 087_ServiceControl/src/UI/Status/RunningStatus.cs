/*
 * Status for a running service: the balloon is titled with server status and says Running, with
 * stop and restart enabled but start disabled.
 */
namespace ServiceControl.UI.Status
{
    using System.Drawing;
    using Properties;

    internal class RunningStatus : IconStatus
    {
        public RunningStatus(string iconTooltip, Icon icon) : base(iconTooltip, icon, Resources.StatusControl_ServerStatus, Resources.Status_Running)
        {
            IsStartServiceEnabled = false;
            IsStopServiceEnabled = true;
            IsRestartServiceEnabled = true;
        }
    }
}
