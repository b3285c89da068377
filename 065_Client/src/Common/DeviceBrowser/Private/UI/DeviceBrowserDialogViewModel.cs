/*
 * Backs a device-picking dialog. The constructor copies the title and device list from the
 * parameters and preselects the wrapper that holds the initial device. OK is refused with a
 * warning message box while no device is selected.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Common.DeviceBrowser.Private.UI
{
   internal class DeviceBrowserDialogViewModel : DialogViewModelBase, IDeviceBrowserDialogViewModel
   {
      private readonly IViewService viewService;

      public DeviceBrowserDialogViewModel(IViewService viewService, DeviceBrowserParameters parameters)
      {
         this.viewService = viewService;
         Title = parameters.DialogTitle;
         // The given sequence is copied into a new collection, so it is enumerated once, here.
         Devices = new ObservableCollection<SelectableDeviceViewModel>(parameters.Devices);

         if (parameters.InitialSelectedDevice != null)
         {
            // This compares with ==; if no wrapper holds the initial DTO, SelectedDevice is left
            // null.
            SelectedDevice = Devices.FirstOrDefault(device => device.DeviceDto == parameters.InitialSelectedDevice);
         }
      }

      public string Title
      {
         get => Get<string>();
         private set => Set(value);
      }

      public ObservableCollection<SelectableDeviceViewModel> Devices
      {
         get => Get<ObservableCollection<SelectableDeviceViewModel>>();
         private set => Set(value);
      }

      public SelectableDeviceViewModel SelectedDevice
      {
         get => Get<SelectableDeviceViewModel>();
         set => Set(value);
      }

      protected override bool OnOk()
      {
         if (SelectedDevice == null)
         {
            this.viewService.ShowMessageBoxWithTelemetry(
                this, Resources.BrowseDevice_NoDeviceSelected, Title, MessageBoxButton.OK, MessageBoxImage.Warning,
                UserInteractionTelemetryResources.NoDeviceSelected);
            // Returning false skips base.OnOk, so the base OK handling does not run.
            return false;
         }
         return base.OnOk();
      }
   }
}
