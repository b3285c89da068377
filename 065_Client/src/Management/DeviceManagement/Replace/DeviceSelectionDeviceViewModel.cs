/*
 * Extends the device list's device view model with the cameras attached to a device. The camera
 * with the lowest index becomes the main camera, and a tooltip is built only for that camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceManagement.Replace
{
    /// <summary>
    /// Inherit from devicelistdevicemodel and add information regarding cameras connected to the device and the main camera of the device.
    /// </summary>
    internal class DeviceSelectionDeviceViewModel : DeviceViewModel
    {
        public DeviceSelectionDeviceViewModel(WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto device, IReadOnlyList<CameraModel> cameras, Func<CameraModel, ICameraToolTipViewModel> toolTipProvider)
            : base(device)
        {
            Cameras = cameras;
            // The lowest Index wins; for example, indexes 2, 0 and 1 pick the camera at index 0,
            // and an empty list leaves MainCamera null.
            MainCamera = cameras.OrderBy(c => c.Index).FirstOrDefault();

            // Without a main camera, the tooltip provider is never called and ToolTipViewModel
            // stays null.
            if (this.MainCamera != null)
            {
                ToolTipViewModel = toolTipProvider.Invoke(this.MainCamera);
            }
        }

        public ICameraToolTipViewModel ToolTipViewModel { get; set; }

        public IReadOnlyList<CameraModel> Cameras { get; }

        public CameraModel MainCamera { get; }
    }
}
