/*
 * Groups the progress service, device discovery facade, server id, view service and event
 * messenger into one object, so they can be handed on as a single argument.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    internal class ManualAddParameters
    {
        #region Constructors and Destructors
        /// <summary>
        /// Arguments are stored exactly as given, with no null checks.
        /// </summary>
        public ManualAddParameters(IProgressService progressService, IAcsDeviceDiscoveryFacade acsDeviceDiscoveryFacade, ServerId serverId, IViewService viewService, IEventMessenger eventMessenger)
        {
            ProgressService = progressService;
            AcsDeviceDiscoveryFacade = acsDeviceDiscoveryFacade;
            ServerId = serverId;
            ViewService = viewService;
            EventMessenger = eventMessenger;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Every setter is private, so the values cannot be replaced after construction.
        /// </summary>
        public IProgressService ProgressService { get; private set; }

        public IAcsDeviceDiscoveryFacade AcsDeviceDiscoveryFacade { get; private set; }

        public ServerId ServerId { get; private set; }

        public IViewService ViewService { get; private set; }

        public IEventMessenger EventMessenger { get; private set; }
        #endregion
    }
}
