using System;
using Telvonex.Core.Contracts;
using System.Diagnostics.CodeAnalysis;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Reconnection;
using Client.Configuration.Devices.AddEditDevices.Wizard;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    /// Encapsulates the logic for the device search command.
    /// </summary>
    public class DeviceSearchCommand : ConnectionAwareCommand, IDeviceSearchCommand
    {
        private readonly Func<DeviceWizardDialogParameters, IDeviceWizardDialogViewModel> deviceSearchDialogProvider;
        private readonly Func<ServerId> selectedServer;
        private readonly bool useIPRangeSearch;

        /// <summary>
        /// Creates an instance of the <see cref="DeviceSearchCommand"/>
        /// </summary>
        public DeviceSearchCommand(
            IViewService viewService,
            IReconnectionService reconnectionService,
            ICommandManagerService commandManagerService,
            Func<DeviceWizardDialogParameters, IDeviceWizardDialogViewModel> deviceSearchDialogProvider,
            DeviceSearchCommandParameters parameters)
            : base(viewService, reconnectionService, commandManagerService, parameters.Owner)
        {
            // Stored as a delegate and resolved at execution, so the wizard targets the server
            // selected when the command runs, not when it was built.
            this.deviceSearchDialogProvider = deviceSearchDialogProvider;
            this.selectedServer = parameters.SelectedServerId;
            this.useIPRangeSearch = parameters.UseIpRangeSearch;
        }

        /// <summary>
        /// Invokes the wizard dialog for searching for devices to add to the current system.
        /// </summary>
        [SuppressMessage("CAstyle", "CA1801", Justification = "Comments for why not used.")]
        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // The server is read once so the log entry and the wizard parameters refer to the same
            // server.
            var selectedServer = this.selectedServer();
            Log.Info("ControlEvent - Start device search wizard on {0}", selectedServer);
            var parameters = new DeviceWizardDialogParameters(selectedServer, this.useIPRangeSearch);
            // The provider builds a fresh wizard view model per execution, so no wizard state
            // carries over between runs.
            var deviceSearchDialog = this.deviceSearchDialogProvider(parameters);

            // The dialog result is ignored; any devices found are handled inside the wizard
            // itself.
            this.ViewService.ShowDialog<DeviceWizardDialog>(this.Owner, deviceSearchDialog);
        }
    }

    /// <summary>
    /// Holds the dependencies required to instantiate a <see cref="IDeviceSearchCommand"/>
    /// </summary>
    public class DeviceSearchCommandParameters
    {
        /// <summary>
        /// Creates an instance of the <see cref="DeviceSearchCommandParameters"/>
        /// </summary>
        public DeviceSearchCommandParameters(IViewModelBase owner, Func<ServerId> selectedServerId, bool useIpRangeSearch)
        {
            // Owner is checked but selectedServerId is not; a null delegate only fails when
            // Execute calls it.
            Parameter.RequiresNotNull(owner, nameof(owner));

            Owner = owner;
            SelectedServerId = selectedServerId;
            UseIpRangeSearch = useIpRangeSearch;
        }

        /// <summary> Gets the view model that owns the view. </summary>
        public IViewModelBase Owner { get; private set; }

        /// <summary> Gets the currently selected <see cref="ServerId"/>. </summary>
        public Func<ServerId> SelectedServerId { get; private set; }

        /// <summary> Gets a value indicating whether to use ip range search or not. </summary>
        public bool UseIpRangeSearch { get; private set; }
    }
}
