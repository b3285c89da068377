/*
 * A single-instance service that caches icons and texts from an IStatusResourceProvider at
 * construction and maps a ServiceControllerStatus to an IconStatus pairing tooltip text with an
 * icon. GetStatus folds the seven service states into four results: ContinuePending counts as
 * start pending, PausePending as stop pending and Paused as stopped. An unrecognised value is
 * logged and treated as stopped. Built with the parameterless constructor, every field is null, so
 * the getters and GetStatus hand out null icons and texts.
 */
namespace ServiceControl.UI.Status
{
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using System.Drawing;
    using System.ServiceProcess;

    [SingleInstance]
    public class StatusService
    {
        private readonly IStatusResourceProvider statusResourceProvider;

        private readonly Icon runningIcon;

        private readonly Icon startPendingIcon;

        private readonly Icon stopPendingIcon;

        private readonly Icon stoppedIcon;

        private readonly Icon serviceNoStateIcon;

        private readonly Icon serviceControlIcon;

        private readonly Icon[] maintenanceIcons;

        private readonly string runningText;

        private readonly string startPendingText;

        private readonly string stoppingText;

        private readonly string stoppedText;

        /// <summary>
        /// This leaves all icons, texts and the provider null.
        /// </summary>
        public StatusService()
        {
        }

        /// <summary>
        /// Every icon and text is read once here; later calls return these captured values instead
        /// of asking the provider again.
        /// </summary>
        public StatusService(IStatusResourceProvider statusResourceProvider)
        {
            this.statusResourceProvider = statusResourceProvider;
            this.runningIcon = statusResourceProvider.ServiceRunningIcon;
            this.startPendingIcon = statusResourceProvider.ServiceStartPendingIcon;
            this.stopPendingIcon = statusResourceProvider.ServiceStopPendingIcon;
            this.stoppedIcon = statusResourceProvider.ServiceStoppedIcon;
            this.serviceNoStateIcon = statusResourceProvider.ServiceNoStateIcon;
            this.maintenanceIcons = statusResourceProvider.ServiceMaintenanceIcons;
            this.serviceControlIcon = statusResourceProvider.ServiceControlIcon;
            this.runningText = statusResourceProvider.RunningText;
            this.startPendingText = statusResourceProvider.StartingText;
            this.stoppingText = statusResourceProvider.StoppingText;
            this.stoppedText = statusResourceProvider.StoppedText;
        }

        public Icon StartPendingIcon
        {
            get { return this.startPendingIcon; }
        }

        public Icon StopPendingIcon
        {
            get { return this.stopPendingIcon; }
        }

        public Icon StoppedIcon
        {
            get { return this.stoppedIcon; }
        }

        public Icon ServiceNoStateIcon
        {
            get { return this.serviceNoStateIcon; }
        }

        public Icon ServiceControlIcon
        {
            get { return this.serviceControlIcon; }
        }

        /// <summary>
        /// This getter returns the stored array reference without copying it, so callers see and
        /// can change the same array.
        /// </summary>
        public Icon[] ServiceMaintenanceIcons
        {
            get { return maintenanceIcons; }
        }

        /// <summary>
        /// Each call builds a new IconStatus object carrying the cached text and icon for the
        /// state's group.
        /// </summary>
        internal IconStatus GetStatus(
            ServiceControllerStatus serviceControllerStatus)
        {
            switch (serviceControllerStatus)
            {
                case ServiceControllerStatus.Running:
                    return new RunningStatus(
                        this.runningText,
                        this.runningIcon);

                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.ContinuePending:
                    return new StartPendingStatus(
                        this.startPendingText,
                        this.startPendingIcon);

                case ServiceControllerStatus.StopPending:
                case ServiceControllerStatus.PausePending:
                    return new StopPendingStatus(
                        this.stoppingText,
                        this.stopPendingIcon);

                case ServiceControllerStatus.Stopped:
                case ServiceControllerStatus.Paused:
                    return new StoppedStatus(
                        this.stoppedText,
                        this.stoppedIcon);

                // Any value outside the seven known states is logged as an error and shown as
                // stopped rather than throwing.
                default:
                    Log.Error("Current service status could not be found. Default is setting status icon to Stopped.");
                    return new StoppedStatus(
                        this.stoppedText,
                        this.stoppedIcon);
            }
        }
    }
}
