/*
 * Lets the user narrow a camera selection down to the cameras that can be configured, asking for
 * confirmation along the way. The public entry point runs two steps in order. First, a Yes/No
 * question appears if any selected camera is disabled. Then the selection is filtered, and any
 * excluded cameras are listed in a dialog. Either step can cancel, and the caller gets back the
 * cancel flag together with the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Management.Common.InvalidDevices;
using Client.Properties;

namespace Client.Configuration.Cameras.ImageConfiguration.Process
{
    internal static class CameraSelection
    {
        /// <summary>
        /// Result pair returned to callers; ValidCameras stays null when the first prompt was
        /// declined.
        /// </summary>
        internal class CameraResult
        {
            public CameraResult(bool isCanceled, IList<CameraDO> validCameras)
            {
                IsCanceled = isCanceled;
                ValidCameras = validCameras;
            }

            internal bool IsCanceled { get; set; }
            internal IList<CameraDO> ValidCameras { get; set; }
        }

        /// <summary>
        /// Both arguments must be non-null. The filter and the second dialog only run if the
        /// disabled-camera question was not answered No.
        /// </summary>
        internal static CameraResult GetConfigurableCameras(Window owner, IList<CameraDO> selectedCameras)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            if (selectedCameras == null)
            {
                throw new ArgumentNullException("selectedCameras");
            }

            IList<CameraDO> validCameras = null;
            bool isCanceled = DisplayWarningIfAnyDisabled(owner, selectedCameras);

            if (!isCanceled)
            {
                validCameras = GetConfigurableCameras(selectedCameras);
                isCanceled = DisplayWarningIfNotAllValid(owner, selectedCameras, validCameras);
            }

            return new CameraResult(isCanceled, validCameras);
        }

        /// <summary>
        /// Disabled cameras are always kept whatever their device status; enabled ones are kept
        /// only when both network and maintenance status are Ok.
        /// </summary>
        private static IList<CameraDO> GetConfigurableCameras(IEnumerable<CameraDO> cameras)
        {
            return cameras.Where
            (
                camera => 
                    camera.IsEnabled == false ||
                    (camera.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Ok &&
                     camera.Device.MaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.Ok)
            ).ToList();
        }

        /// <summary>
        /// Returns true only when a disabled camera exists and the user picks No. Without disabled
        /// cameras no message box appears and the result is false.
        /// </summary>
        private static bool DisplayWarningIfAnyDisabled(Window owner, IList<CameraDO> cameras)
        {
            bool isCanceled = false;

            var view = ServiceLocator.Get<IViewService>();

            if (cameras.Any((camera) => camera.IsEnabled == false))
            {
                MessageBoxResult result = view.ShowMessageBox
                (
                    owner,
                    Resources.Camera_DisabledCamerasSelected,
                    owner.Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question
                );

                isCanceled = (result == MessageBoxResult.No);
            }

            return isCanceled;
        }

        private static bool DisplayWarningIfNotAllValid(Window owner, IList<CameraDO> cameras, IList<CameraDO> validCameras)
        {
            bool isCanceled = false;

            // Only shows the dialog if the filter dropped at least one camera.
            if (validCameras.Count() < cameras.Count())
            {
                IEnumerable<CameraDO> invalidCameras = cameras.Except(validCameras);

                IEnumerable<InvalidDeviceViewModel> invalidDevices = invalidCameras.Select
                (
                    (invalidCamera) =>
                        new InvalidDeviceViewModel(invalidCamera.Device.Address, invalidCamera.Device.SerialNumber, invalidCamera.StatusDescription)
                );

                // The flag is true when valid cameras outnumber invalid ones. For example, 5
                // selected with 3 valid gives 3 > 2, so true, while 2 valid gives 2 > 3, so false.
                var dialogViewModel = new InvalidDevicesDialogViewModel
                (
                    invalidDevices,
                    validCameras.Count() > invalidCameras.Count()
                );

                bool? result = ServiceLocator.Get<IViewService>().ShowDialog<InvalidDevicesDialog>(owner, dialogViewModel);
                // A null dialog result counts as not canceled, but zero valid cameras always
                // cancels, whatever the user answered.
                isCanceled = (result != true && result.HasValue || validCameras.Count() == 0);
            }

            return isCanceled;
        }
    }
}
