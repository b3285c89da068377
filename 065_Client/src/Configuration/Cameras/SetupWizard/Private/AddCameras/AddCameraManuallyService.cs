/*
 * Opens the dialog for adding a camera by hand. Each call bundles the progress service, the
 * discovery facade, the view service, the event messenger and the id of the currently selected
 * server into a ManualAddParameters. It hands that bundle to the injected factory to build the
 * dialog view model, then shows AddCameraManuallyDialog through the view service.
 */
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;


namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    internal class AddCameraManuallyService : IAddCameraManuallyService
    {
        private readonly IProgressService progressService;
        private readonly IAcsDeviceDiscoveryFacade acsDeviceDiscoveryFacade;
        private readonly IViewService viewService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// Factory that builds the dialog view model from the parameters; it is invoked once per
        /// ExecuteAddManually call.
        /// </summary>
        private readonly System.Func<ManualAddParameters, IAddCameraManuallyDialogViewModel> manualAddViewModelProvider;

        public AddCameraManuallyService(IProgressService progressService, IAcsDeviceDiscoveryFacade acsDeviceDiscoveryFacade,
            IViewService viewService, IServerSelectionService serverSelectionService, IEventMessenger eventMessenger,
            System.Func<ManualAddParameters, IAddCameraManuallyDialogViewModel> manualAddViewModelProvider)
        {
            this.progressService = progressService;
            this.acsDeviceDiscoveryFacade = acsDeviceDiscoveryFacade;
            this.viewService = viewService;
            this.serverSelectionService = serverSelectionService;
            this.eventMessenger = eventMessenger;
            this.manualAddViewModelProvider = manualAddViewModelProvider;
        }

        public void ExecuteAddManually(IViewModelBase viewModelBase)
        {
            // The selected server id is read at call time, so the dialog targets whichever server
            // is selected when the command runs, not the one selected at construction.
            ManualAddParameters manualAddParameters = new ManualAddParameters(progressService, acsDeviceDiscoveryFacade,
                serverSelectionService.SelectedServerId, viewService, eventMessenger);

            IAddCameraManuallyDialogViewModel dialogViewModel = manualAddViewModelProvider(manualAddParameters);

            viewService.ShowDialog<AddCameraManuallyDialog>(viewModelBase, dialogViewModel);
        }
    }
}
