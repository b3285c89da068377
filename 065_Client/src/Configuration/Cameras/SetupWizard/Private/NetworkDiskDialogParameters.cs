namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
 
 /// <summary>
    /// A holder class for holding existing services that the new instance of the AddNetworkDiskWindow should use.
    /// </summary>
    public class NetworkDiskDialogParameters : INetworkDiskDialogParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkDiskDialogParameters"/> class.
        /// </summary>
        /// <param name="taskProgressService">Task progress service</param>
        /// <param name="serverSelectionService">Server selection service</param>
        /// <param name="remoteCaller">Recording storage settings remote caller</param>
        /// <param name="viewService">The view service</param>
        public NetworkDiskDialogParameters(
            ITaskProgressService taskProgressService,
            IServerSelectionService serverSelectionService,
            IRecordingStorageSettingsRemoteCaller remoteCaller,
            IViewService viewService)
        {
            // The arguments are stored as given, with no null checks, so the dialog gets the same
            // service instances the wizard uses.
            this.TaskProgressService = taskProgressService;
            this.ServerSelectionService = serverSelectionService;
            this.RemoteCaller = remoteCaller;
            this.ViewService = viewService;
        }

        public ITaskProgressService TaskProgressService { get; private set; }

        public IServerSelectionService ServerSelectionService { get; private set; }

        public IRecordingStorageSettingsRemoteCaller RemoteCaller { get; private set; }

        public IViewService ViewService { get; private set; }
    }
}
