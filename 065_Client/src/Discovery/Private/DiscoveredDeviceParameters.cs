/*
 * Bundles one discovered device with the owning view model and the two callbacks for editing its
 * credentials and setting its tilt orientation. Each constructor argument is checked with
 * Parameter.RequiresNotNull before it is stored. The properties have private setters and are
 * assigned only in the constructor.
 */
using System;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;
using Client.Discovery;

namespace Client.Discovery.Private
{
    internal class DiscoveredDeviceParameters
    {
        public DiscoveredDeviceParameters(DiscoveredDevice device, Action<IViewModelBase, IDiscoveredDeviceViewModel> editCredentials, Action<IViewModelBase, IDiscoveredDeviceViewModel> setTiltOrientation, IViewModelBase ownerViewModel)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(editCredentials, nameof(editCredentials));
            Parameter.RequiresNotNull(setTiltOrientation, nameof(setTiltOrientation));
            Parameter.RequiresNotNull(ownerViewModel, nameof(ownerViewModel));
            Device = device;
            EditCredentials = editCredentials;
            SetTiltOrientation = setTiltOrientation;
            OwnerViewModel = ownerViewModel;
        }

        public DiscoveredDevice Device { get; private set; }
        public Action<IViewModelBase, IDiscoveredDeviceViewModel> EditCredentials { get; private set; }
        public Action<IViewModelBase, IDiscoveredDeviceViewModel> SetTiltOrientation { get; private set; }
        public IViewModelBase OwnerViewModel { get; private set; }
    }
}
