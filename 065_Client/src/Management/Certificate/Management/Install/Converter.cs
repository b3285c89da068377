/*
 * Turns a row from the workspace camera device list into the certificate-install device model, and
 * every converted device starts unchecked.
 */
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using DeviceListDeviceViewModel = Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel;

namespace Client.Management.Certificate.Management.Install
{
    public static class Converter
    {
        public static DeviceViewModel ToDeviceViewModel(DeviceListDeviceViewModel deviceViewModel)
        {
            // The list row's DeviceId wrapper is reduced to its integer Id, and the display
            // strings, address and port, hostname, MAC, model and manufacturer are passed through
            // as they are.
            return new DeviceViewModel(deviceViewModel.DeviceId.Id, false,
                deviceViewModel.DisplayAddressString, deviceViewModel.DisplayHostnameString,
                deviceViewModel.AddressAndPort,
                deviceViewModel.Hostname, deviceViewModel.MacAddress,
                deviceViewModel.Model, deviceViewModel.Manufacturer);
        }
    }
}
