/*
 * Wraps a manageable device DTO for display and filtering in the device browser, reading every
 * value from the DTO on each access.
 */
using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.DeviceBrowser.Private.UI
{
   internal class SelectableDeviceViewModel : Notifier, IFilterable
   {
      private readonly ManageableDeviceDto device;

      public SelectableDeviceViewModel(ManageableDeviceDto device)
      {
         this.device = device;
      }

      public AddressAndPort AddressAndPort =>
         new(this.device.DeviceConnection.MainAddress, this.device.DeviceConnection.MainPort, this.IsHttpsEnabled);

      /// <summary>
      /// Both the Enabled and Installed HTTPS states count as HTTPS; any other state gives false.
      /// </summary>
      public bool IsHttpsEnabled =>
         this.device.HttpsStatus == HttpsStatusDto.Enabled || this.device.HttpsStatus == HttpsStatusDto.Installed;

      public string Model => this.device.Model;
      public string FirmwareVersion => this.device.FirmwareVersion;
      public string MacAddress => this.device.MacAddress;
      public string ServerName => this.device.ServerName;
      internal ManageableDeviceDto DeviceDto => this.device;

      /// <summary>
      /// Returns the five shown values for IFilterable matching; AddressAndPort is a new instance
      /// on each call.
      /// </summary>
      public object[] GetFilterableObjects() =>
         new object[] {AddressAndPort, Model, FirmwareVersion, MacAddress, ServerName};
   }
}
