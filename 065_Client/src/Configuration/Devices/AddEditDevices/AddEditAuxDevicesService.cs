/*
 * Opens the auxiliary device list as a modal dialog over the given window, using a view model
 * built for the chosen server and a view service taken from the service locator.
 */
using System;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.AddEditDevices
{
    public static class AddEditAuxDevicesService
    {
        public static void ShowDeviceListDialog(Window owner, ServerId selectedServerId)
        {
            // A null owner is rejected before any view model is made.
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            var viewModel = new AuxDeviceListDialogViewModel(selectedServerId);
            var viewService = ServiceLocator.Get<IViewService>();

            viewService.ShowDialog<AuxDeviceListDialog>(owner, viewModel);
        }
    }
}
