/*
 * Supplies the icons and tooltip texts that the status UI shows for each service state, all taken
 * from this product's resources. The start-pending and stop-pending states share the same
 * change-state icon.
 */
using System.Drawing;
using ServiceControl.UI.Status;

namespace AcsServiceControl.UI.Status
{
    public class AcsStatusResourceProvider : IStatusResourceProvider
    {
        public Icon ServiceRunningIcon => Properties.Resources.ServiceRunning;
        public Icon ServiceStartPendingIcon => Properties.Resources.ServiceChangeState;
        public Icon ServiceStopPendingIcon => Properties.Resources.ServiceChangeState;
        public Icon ServiceStoppedIcon => Properties.Resources.ServiceStopped;
        public Icon ServiceNoStateIcon => Properties.Resources.ServiceNoState;
        public Icon ServiceControlIcon => Properties.Resources.ServiceControl;
        /// <summary>
        /// Each read builds a new four-element array with the maintenance frames in order from 01
        /// to 04.
        /// </summary>
        public Icon[] ServiceMaintenanceIcons => new[]
        {
            Properties.Resources.ServiceMaintenance01,
            Properties.Resources.ServiceMaintenance02,
            Properties.Resources.ServiceMaintenance03,
            Properties.Resources.ServiceMaintenance04
        };
        /// <summary>
        /// The tooltip texts use the _Pro resource variants.
        /// </summary>
        public string RunningText => Properties.Resources.ToolTip_Running_Pro;
        public string StartingText => Properties.Resources.ToolTip_Starting_Pro;
        public string StoppingText => Properties.Resources.ToolTip_Stopping_Pro;
        public string StoppedText => Properties.Resources.ToolTip_Stopped_Pro;
    }
}
