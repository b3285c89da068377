using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    /// <summary>
    /// Holds the owning view model and a function that returns the current selection; both must be
    /// non-null.
    /// </summary>
    public class DeviceSelectionCommandParameters
    {
        public DeviceSelectionCommandParameters(ViewModelBase owner, Func<IEnumerable<DeviceViewModel>> selectedDevices)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(selectedDevices);

            Owner = owner;
            SelectedDevices = selectedDevices;
        }

        public ViewModelBase Owner { get; private set; }
        public Func<IEnumerable<DeviceViewModel>> SelectedDevices { get; private set; }

        /// <summary>
        /// The same selection for the commands written on the device management list's view models (Management/*/Private):
        /// each device stays one view model there, holding the device's current data, as those commands compare what they
        /// read of the selection.
        /// </summary>
        internal DeviceManagement.List.DeviceList.Commands.DeviceSelectionCommandParameters ToDeviceManagement()
        {
            var sameDevices = new ConditionalWeakTable<DeviceViewModel, DeviceManagement.List.DeviceList.DeviceViewModel>();
            return new DeviceManagement.List.DeviceList.Commands.DeviceSelectionCommandParameters(Owner, () => SelectedDevices().Select(device =>
            {
                var same = sameDevices.GetValue(device, d => new DeviceManagement.List.DeviceList.DeviceViewModel(d.Device));
                if (same.Device != device.Device)
                    same.Update(device.Device);
                return same;
            }).ToList());
        }
    }

    internal abstract class DeviceSelectionWithoutErrorsCommandBase : DeviceSelectionCommandBase
    {
        protected DeviceSelectionWithoutErrorsCommandBase(IViewService viewService, IGeneralUserSettings generalUserSettings, DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        { }
        
        public override bool CanExecute(object parameter)
        {
            // The command is enabled when at least one selected device has a network status of Ok;
            // with an empty selection it is disabled.
            return SelectedDevices.Any(device => !device.HasError);
        }
    }
}
