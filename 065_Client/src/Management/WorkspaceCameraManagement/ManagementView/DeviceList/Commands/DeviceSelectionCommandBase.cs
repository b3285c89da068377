using System;
using System.Collections.Generic;
using System.Linq;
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
