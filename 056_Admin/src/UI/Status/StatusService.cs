/*
 * Maps a Windows service controller state to one of the tray icon status objects, pairing each
 * with the icon and text taken from an IStatusResourceProvider at construction. Pending and paused
 * states are folded together: ContinuePending counts as starting, PausePending as stopping, and
 * Paused as stopped. Callers therefore see only four kinds of status.
 */
namespace Admin.UI.Status
{
    using System.Drawing;
    using System.ServiceProcess;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    public class StatusService
    {
        private readonly Icon runningIcon;
        private readonly Icon startPendingIcon;
        private readonly Icon stoppedIcon;
        private readonly Icon serviceIcon;
        private readonly Icon[] maintenanceIcons;
        private readonly string runningText;
        private readonly string startPendingText;
        private readonly string stoppingText;
        private readonly string stoppedText;

        /// <summary>
        /// The parameterless constructor leaves every icon and text null, and GetStatus then builds
        /// statuses with those null values.
        /// </summary>
        public StatusService()
        {
        }

        /// <summary>
        /// Every icon and text is copied once, so later changes to the provider's properties are
        /// not picked up.
        /// </summary>
        public StatusService(IStatusResourceProvider statusResourceProvider)
        {
            this.runningIcon = statusResourceProvider.ServiceRunningIcon;
            this.startPendingIcon = statusResourceProvider.ServiceStartPendingIcon;
            this.stoppedIcon = statusResourceProvider.ServiceStoppedIcon;
            this.serviceIcon = statusResourceProvider.ServiceIcon;
            this.maintenanceIcons = statusResourceProvider.ServiceMaintenanceIcons;
            this.runningText = statusResourceProvider.RunningText;
            this.startPendingText = statusResourceProvider.StartingText;
            this.stoppingText = statusResourceProvider.StoppingText;
            this.stoppedText = statusResourceProvider.StoppedText;
        }

        public Icon StartPendingIcon => this.startPendingIcon;

        public Icon StoppedIcon => this.stoppedIcon;

        public Icon ServiceIcon => this.serviceIcon;

        public Icon[] ServiceMaintenanceIcons => this.maintenanceIcons;

        internal IconStatus GetStatus(ServiceControllerStatus serviceControllerStatus)
        {
            switch (serviceControllerStatus)
            {
                case ServiceControllerStatus.Running:
                    return new RunningStatus(this.runningText, this.runningIcon);

                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.ContinuePending:
                    return new StartPendingStatus(this.startPendingText, this.startPendingIcon);

                case ServiceControllerStatus.StopPending:
                case ServiceControllerStatus.PausePending:
                    // Stopping reuses the stopped icon alongside the stopping text.
                    return new StopPendingStatus(this.stoppingText, this.stoppedIcon);

                case ServiceControllerStatus.Stopped:
                case ServiceControllerStatus.Paused:
                    return new StoppedStatus(this.stoppedText, this.stoppedIcon);

                // Any value outside the enum's seven members is logged as an error and shown as
                // stopped, so the caller always receives a status.
                default:
                    Log.Error("Current service status could not be found. Default is setting status icon to Stopped.");
                    return new StoppedStatus(this.stoppedText, this.stoppedIcon);
            }
        }
    }
}
