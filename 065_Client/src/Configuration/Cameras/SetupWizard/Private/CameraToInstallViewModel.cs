/*
 * Read-mostly adapter that exposes a CameraToInstall to the UI. Every property reads through to
 * the wrapped camera or disk, and the CameraName setter writes back to the discovered camera, so a
 * rename here changes that shared object.
 */
using Client.Configuration.Devices.AddEditDevices.Wizard;
using System;
using System.Globalization;
using Client.Common.Cameras;
using Client.Properties;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    internal class CameraToInstallViewModel : ICameraToInstallViewModel
    {
        private readonly CameraToInstall cameraToInstall;

        public CameraToInstallViewModel(CameraToInstall cameraToInstall)
        {
            this.cameraToInstall = cameraToInstall;
        }

        public CameraDisplayName CameraName
        {
            // Converts between the camera's plain string name and CameraDisplayName with explicit
            // casts in both directions.
            get { return (CameraDisplayName)cameraToInstall.Camera.Name; }
            set { cameraToInstall.Camera.Name = (string)value; }
        }

        public string Model
        {
            get { return cameraToInstall.Camera.Model; }
        }

        public DisplayAddress CameraIpAddress
        {
            get { return cameraToInstall.Camera.DisplayAddress; }
        }

        public string CameraSerialNumber
        {
            get { return cameraToInstall.Camera.SerialNumber; }
        }

        public string ToolTip
        {
            get
            {
                // Formatted with the current culture, so the tooltip follows the user's locale.
                return string.Format(CultureInfo.CurrentCulture, Resources.SetupWizard_CameraModelToolTip,
                    cameraToInstall.Camera.Model);
            }
        }

        public TimeSpan? DaysToKeepRecordings
        {
            get { return cameraToInstall.DaysToKeep; }
        }

        public string DriveName
        {
            // Reads Disk.Name directly, so Disk must be non-null when this property is read.
            get { return cameraToInstall.Disk.Name; }
        }
    }
}
