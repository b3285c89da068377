/*
 * Carries the inputs for the device browser dialog: a title, the devices to list and an optional
 * device to preselect, all set once in the constructor.
 */
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.DeviceBrowser.Private.UI
{
   internal class DeviceBrowserParameters
   {
      public DeviceBrowserParameters(string dialogTitle, IEnumerable<SelectableDeviceViewModel> devices,
         ManageableDeviceDto initialSelectedDevice)
      {
         DialogTitle = dialogTitle;
         Devices = devices;
         InitialSelectedDevice = initialSelectedDevice;
      }

      public string DialogTitle { get; private set; }
      public IEnumerable<SelectableDeviceViewModel> Devices { get; private set; }
      /// <summary>
      /// This may be null, and the dialog then starts with no selection.
      /// </summary>
      public ManageableDeviceDto InitialSelectedDevice { get; private set; }
   }
}
