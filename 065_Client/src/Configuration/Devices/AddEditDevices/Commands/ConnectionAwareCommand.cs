/*
 * Base for commands that are available only while the client connection is up. A reconnection
 * service reports state changes, and the command stores them in a flag that CanExecute returns. It
 * then asks the command manager to re-query so that bound controls update.
 */
namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using Telvonex.UI.Mvvm;

    using Client.Common.Reconnection;

    public abstract class ConnectionAwareCommand : CommandBase
    {
        private readonly IReconnectionService reconnectionService;
        private readonly ICommandManagerService commandManagerService;
        private bool isConnected;

        protected ConnectionAwareCommand(
            IViewService viewService,
            IReconnectionService reconnectionService,
            ICommandManagerService commandManagerService,
            IViewModelBase owner)
            : base(viewService, owner)
        {
            this.reconnectionService = reconnectionService;
            this.commandManagerService = commandManagerService;
            // Starts as connected, so the command is enabled before any state change arrives.
            this.isConnected = true;

            reconnectionService.ReconnectionStateChanged += this.OnReconnectionStateChanged;
        }

        public override bool CanExecute(object parameter)
        {
            return this.isConnected;
        }

        private void OnReconnectionStateChanged(object sender, ReconnectionStateEventArgs e)
        {
            // Only Reconnecting and Failed disable the command, and every other state enables it
            // again.
            switch (e.ReconnectionState)
            {
                case ReconnectionState.Reconnecting:
                case ReconnectionState.Failed:
                    this.isConnected = false;
                    break;
                default:
                    this.isConnected = true;
                    break;
            }

            // Without this call, the UI would keep showing the old enabled state until some other
            // requery happened.
            this.commandManagerService.InvalidateRequerySuggested();
        }
    }
}
