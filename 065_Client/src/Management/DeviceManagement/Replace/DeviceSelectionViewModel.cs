/*
 * Wizard page that lists the devices that can replace the device chosen earlier in the replace
 * wizard and lets the user pick one. ApplyWizardDataToPageAsync reads the old device from the
 * shared ReplaceWizardState and asks the facade for compatible devices. It wraps the old device's
 * own entry as DeviceBeingReplaced and the other entries as selectable rows, each paired with its
 * cached cameras. AppendToWizardData then stores the user's pick as the state's NewDevice for the
 * later pages. IsFetchingDevices stays true from construction until the list is filled.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Properties;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.Replace
{
  internal class DeviceSelectionViewModel : WizardPageViewModelBase<ReplaceWizardState>, IDeviceSelectionViewModel
  {
    private readonly IReplaceDeviceFacade replaceDeviceFacade;
    private readonly ICameraCacheService cameraCacheService;
    /// <summary>
    /// Factory that pairs a device DTO with its cached camera list to build a row view model; used
    /// both for the device being replaced and for each candidate.
    /// </summary>
    private readonly Func<ManageableDeviceDto, IReadOnlyList<Client.Common.Cameras.Data.CameraModel>, DeviceSelectionDeviceViewModel> deviceProvider;

    public DeviceSelectionViewModel(IReplaceDeviceFacade replaceDeviceFacade,
      ICameraCacheService cameraCacheService,
      Func<ManageableDeviceDto, IReadOnlyList<Client.Common.Cameras.Data.CameraModel>, DeviceSelectionDeviceViewModel> deviceProvider)
    {
      this.replaceDeviceFacade = replaceDeviceFacade;
      this.cameraCacheService = cameraCacheService;
      this.deviceProvider = deviceProvider;
      // Set here so the view shows its loading state until ApplyWizardDataToPageAsync finishes.
      this.IsFetchingDevices = true;
      this.Devices = new ConcurrentObservableCollection<DeviceSelectionDeviceViewModel>();
    }

    public IConcurrentObservableCollection<DeviceSelectionDeviceViewModel> Devices {
      get { return base.Get<IConcurrentObservableCollection<DeviceSelectionDeviceViewModel>>(nameof (Devices)); }
      set { base.Set(value, nameof (Devices)); }
    }

    public DeviceSelectionDeviceViewModel SelectedDevice {
      get { return base.Get<DeviceSelectionDeviceViewModel>(nameof (SelectedDevice)); }
      set { base.Set(value, nameof (SelectedDevice)); }
    }

    public DeviceSelectionDeviceViewModel DeviceBeingReplaced {
      get { return base.Get<DeviceSelectionDeviceViewModel>(nameof (DeviceBeingReplaced)); }
      set
      {
        base.Set(value, nameof (DeviceBeingReplaced));
        // NextButtonText is derived from this device's camera count, so its change is raised here
        // as well.
        base.OnPropertyChanged("NextButtonText");
      }
    }

    public bool IsFetchingDevices {
      get { return base.Get<bool>(nameof (IsFetchingDevices)); }
      set { base.Set(value, nameof (IsFetchingDevices)); }
    }

    public bool ShowNoCompatibleDevicesText {
      get { return base.Get<bool>(nameof (ShowNoCompatibleDevicesText)); }
      set { base.Set(value, nameof (ShowNoCompatibleDevicesText)); }
    }

    /// <summary>
    /// Next is allowed only when a selection exists, it has a Device, and that device's
    /// NetworkStatus is Valid; a null selection or a null Device gives false.
    /// </summary>
    public override bool CanNavigateToNext {
      get
      {
        if (this.SelectedDevice?.Device != null)
        {
          var selectedDevice = this.SelectedDevice;
          return selectedDevice != null && selectedDevice.Device.NetworkStatus == NetworkStatus.Valid;
        }
        return false;
      }
    }

    public override WizardNextButtonText NextButtonText {
      // With 3 cameras on the old device this gives Next; with 1 camera, or no
      // DeviceBeingReplaced, the lifted comparison with null is false, so the button reads Finish.
      get { return !(this.DeviceBeingReplaced?.Cameras.Count > 1) ? WizardNextButtonText.Finish : WizardNextButtonText.Next; }
    }

    public override string Title {
      get { return Resources.ReplaceDeviceDeviceSelection_DialogTitle; }
    }

    public string ReplaceableDevices {
      get { return base.Get<string>(nameof (ReplaceableDevices)); }
      private set { base.Set(value, nameof (ReplaceableDevices)); }
    }

    public override string TelemetryName {
      get { return UserInteractionTelemetryResources.ReplaceDeviceSelection; }
    }

    public override async Task ApplyWizardDataToPageAsync(ReplaceWizardState replaceWizardState, WizardDirection direction)
    {
      // Cleared first so that applying the state again, for example when coming back to this page,
      // does not add the rows a second time.
      this.Devices.Clear();
      var oldDeviceId = new IdDto(replaceWizardState.OldDevice.Device.ServerId, replaceWizardState.OldDevice.Device.Id.Value);
      var source = await this.replaceDeviceFacade.GetCompatibleDevicesAsync(oldDeviceId);


      // First throws if no returned entry has the old device's id, so the facade result must
      // contain the old device itself.
      var replacedDeviceDto = source.First(d => d.Id == oldDeviceId.Id);
      // The old device's cameras are looked up in the cache by its device id and server id.
      this.DeviceBeingReplaced = this.deviceProvider.Invoke(replacedDeviceDto,
        this.cameraCacheService.FindCamerasForDevice(new Client.Common.DeviceId(replaceWizardState.OldDevice.DeviceId.Id, new Telvonex.ClientCommunication.Servers.ServerId((Guid)replaceWizardState.OldDevice.ServerId))));
      // The old device is removed once by DTO id and again by DeviceId on the built rows, so only
      // other devices are offered.
      this.Devices.AddRange(source.Where(d => d.Id != oldDeviceId.Id)
        .Select(d => this.deviceProvider.Invoke(d, this.cameraCacheService.FindCamerasForDevice(new Client.Common.DeviceId(d.Id, new Telvonex.ClientCommunication.Servers.ServerId(d.ServerId)))))
        .Where(d => replaceWizardState.OldDevice.DeviceId != d.DeviceId));
      // The count of offered devices is formatted into the label text, e.g. 4 remaining rows puts
      // 4 into the resource string.
      this.ReplaceableDevices = Client.Properties.ResourcesExtension.FormatUI(Resources.Device_Replacable_Devices, new object[] { this.Devices.Count() });
      // The no-devices text is turned on only when no candidate remains after both filters.
      if (this.Devices.IsEmpty())
        this.ShowNoCompatibleDevicesText = true;
      this.IsFetchingDevices = false;
    }

    public override void AppendToWizardData(ReplaceWizardState replaceWizardState, WizardDirection direction)
    {
      // The chosen row becomes NewDevice in the shared state; the camera-view page and the result
      // page both read it from there.
      replaceWizardState.NewDevice = this.SelectedDevice;
    }

    public override void OnUnloaded()
    {
      // Dropping the selection on unload makes CanNavigateToNext false until the user picks a
      // device again.
      this.SelectedDevice = null;
    }
  }
}
