namespace Client.Management.Common.InvalidDevices;

using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using DeviceManagement.List.DeviceList;
using CameraManagementDevice = WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel;

/// <summary>
/// Invalid-device checks and capability tests for the selected devices. Each Show method returns
/// true when the caller may go on and false when the user cancelled, so a caller should stop the
/// operation on false. When isCancelable is false, only OK is offered and the result is false.
/// ShowInvalidDevicesIfAny shows nothing when the selection holds no invalid devices. The Supports*
/// methods let a feature exclude devices before it starts work.
/// </summary>
public interface IInvalidDeviceService
{
    /// <summary>
    /// Shows a dialog with the specified invalid devices.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="invalidDevices">The invalid devices to list in the dialog.</param>
    /// <param name="isCancelable">If set to <c>true</c>, the dialog will include a cancel button, otherwise it will only contain an ok button.</param>
    /// <returns><c>true</c> if there was nothing to show or the user went on; <c>false</c> if dialog was canceled or offered only OK.</returns>
    bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<DeviceViewModel> invalidDevices, bool isCancelable);

    /// <summary>
    /// Shows a dialog with the specified invalid devices.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="invalidDevices">The invalid devices to list in the dialog.</param>
    /// <param name="isCancelable">If set to <c>true</c>, the dialog will include a cancel button, otherwise it will only contain an ok button.</param>
    /// <returns>True if there was nothing to show or the user went on; false if dialog was canceled or offered only OK.</returns>
    bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<InvalidDeviceViewModel> invalidDevices, bool isCancelable);

    /// <summary>
    /// Show the invalid devices dialog if there is any invalid devices in the selection.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="selectedDevices">The selected devices.</param>
    /// <returns>True if the selection holds no invalid devices or the user went on; false if the selection is empty or dialog was canceled.</returns>
    bool ShowInvalidDevicesIfAny(IViewModelBase owner, IEnumerable<DeviceViewModel> selectedDevices);



    /// <summary>
    /// Gets a value indicating whether the specified device is a fully supported device.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>True if device is supported, otherwise false.</returns>
    bool IsFullySupportedVapixDevice(DeviceViewModel device);

    /// <summary>
    /// Gets a value indicating whether the specified device support user management.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>True if device supports user management, otherwise false.</returns>
    bool SupportsUserManagement(DeviceViewModel device);

    /// <summary>
    /// Gets a value indicating whether the specified device support upgrade of firmware.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>True if device supports firmware upgrade, otherwise false.</returns>
    bool SupportsFirmwareUpgrade(DeviceViewModel device);

    /// <summary>
    /// Gets a value indicating whether the specified device support factory reset.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>True if device supports factory reset, otherwise false.</returns>
    bool SupportsFactoryReset(DeviceViewModel device);

    /// <summary>
    /// Gets status description from host translation based on device status.
    /// </summary>
    /// <param name="model">The device model.</param>
    /// <returns>Status description.</returns>
    string GetStatus(DeviceViewModel model);

    /// <summary>
    /// The same checks for the devices of the camera management device list.
    /// </summary>
    bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<CameraManagementDevice> invalidDevices, bool isCancelable);

    bool ShowInvalidDevicesIfAny(IViewModelBase owner, IEnumerable<CameraManagementDevice> selectedDevices);

    bool IsFullySupported(CameraManagementDevice device);

    bool SupportsUserManagement(CameraManagementDevice device);
}
