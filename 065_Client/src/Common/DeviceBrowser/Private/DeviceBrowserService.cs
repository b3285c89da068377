using System;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Common.DeviceBrowser.Private.UI;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.DeviceBrowser.Private
{
   /// <summary>
   /// Offers the devices of the device cache (all connected servers) that pass the caller's
   /// predicate, and returns the one the user confirms.
   /// </summary>
   internal class DeviceBrowserService : IDeviceBrowserService
   {
      private readonly IViewService viewService;
      private readonly IDeviceCache deviceCache;
      private readonly Func<DeviceBrowserParameters, IDeviceBrowserDialogViewModel> dialogProvider;

      public DeviceBrowserService(IViewService viewService, IDeviceCache deviceCache,
         Func<DeviceBrowserParameters, IDeviceBrowserDialogViewModel> dialogProvider)
      {
         this.viewService = viewService;
         this.deviceCache = deviceCache;
         this.dialogProvider = dialogProvider;
      }

      public bool HasDevices(Func<DeviceViewModel, bool> predicate)
      {
         return deviceCache.Devices.Any(predicate);
      }

      public ManageableDeviceDto ShowSelectDeviceDialog(IViewModelBase owner, string dialogTitle,
         Func<DeviceViewModel, bool> filterPredicate, ManageableDeviceDto initialSelectedDevice = null)
      {
         var devices = deviceCache.Devices.Where(filterPredicate)
            .Select(device => new SelectableDeviceViewModel(device.Device))
            .ToList();
         var dialogViewModel = dialogProvider(new DeviceBrowserParameters(dialogTitle, devices, initialSelectedDevice));

         // Cancel or close gives null; OK is only accepted with a device selected.
         if (viewService.ShowDialog<DeviceBrowserDialog>(owner, dialogViewModel) != true)
         {
            return null;
         }

         return dialogViewModel.SelectedDevice?.DeviceDto;
      }
   }
}
