/*
 * Maps service states to this assembly's icons and tooltip texts for the status display. The
 * stop-pending state reuses the stopped icon, and the no-state and control icons share the generic
 * service icon.
 */
using System.Drawing;

namespace AcmAdmin.UI.Status
{
    using Properties;
    using ServiceControl.UI.Status;

    public class AcmStatusResourceProvider : IStatusResourceProvider
    {
        public Icon ServiceRunningIcon => Resources.ServiceRunning;

        public Icon ServiceStartPendingIcon => Resources.ServiceStartPending;

        /// <summary>
        /// Stopping shows the stopped icon (as the older Admin status service did).
        /// </summary>
        public Icon ServiceStopPendingIcon => Resources.ServiceStopped;

        public Icon ServiceStoppedIcon => Resources.ServiceStopped;

        public Icon ServiceNoStateIcon => Resources.Service;

        public Icon ServiceControlIcon => Resources.Service;

        /// <summary>
        /// Builds a new array on every read, holding the generic service icon followed by the
        /// start-pending icon.
        /// </summary>
        public Icon[] ServiceMaintenanceIcons => new Icon[] { Resources.Service, Resources.ServiceStartPending };

        public string RunningText => Resources.ToolTip_Running;

        public string StartingText => Resources.ToolTip_Starting;

        public string StoppingText => Resources.ToolTip_Stopping;

        public string StoppedText => Resources.ToolTip_Stopped;
    }
}
