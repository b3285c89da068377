/*
 * Runs set configuration on the devices selected in the device list. It first splits the selection
 * into connectable and invalid devices and asks the user about the invalid ones. It then hands
 * only the connectable device ids to the set-configuration service, which runs the dialogs and
 * starts the server job.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Common.ClientRegistry;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Common.InvalidDevices;
using FailOnFaulted = System.Threading.Tasks.FailOnFaultedTaskExtensions;

namespace Client.Management.SetConfiguration.Private
{
    internal class SetConfigurationCommand : DeviceSelectionWithoutErrorsCommandBase, ISetConfigurationCommand
    {
        private readonly ISetConfigurationService setConfigurationService;
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IViewService viewService;

        public SetConfigurationCommand(
            ISetConfigurationService setConfigurationService,
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.setConfigurationService = setConfigurationService;
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.viewService = viewService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // Only the devices returned by the filter are sent. The count is logged before the
            // user is asked anything.
            IList<DeviceViewModel> connectableDevices = filterService.GetConnectableDevices(SelectedDevices);
            Log.Info("ControlEvent - Set configuration on {0} devices", connectableDevices.Count());

            // A device counts as invalid when it is selected but was not returned by the
            // connectable filter.
            var invalidDevices = SelectedDevices.Except(connectableDevices);

            // The third argument tells the service whether any connectable device is left. A false
            // result cancels the command before any dialog opens.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, connectableDevices.Any()))
            {
                return;
            }

            var sendList = connectableDevices.Select(d => d.DeviceId).ToList();

            // The service shows its modal dialogs synchronously before it returns a task. Execute
            // therefore returns after the dialogs close but possibly before the job has started on
            // the server. The task goes to FailOnFaulted and is not awaited.
            FailOnFaulted.FailOnFaulted(setConfigurationService.GetAndPerformVapixCommandAsync(sendList, Owner));
        }
    }
}
