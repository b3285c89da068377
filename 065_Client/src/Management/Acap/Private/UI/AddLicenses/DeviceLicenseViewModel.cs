/*
 * Holds one device row on the license page: a fixed id, address and MAC address plus a changeable
 * license key file path. Information shows only the file name part of that path, HasLicense is
 * true when that name is non-empty, and setting the path raises change notifications for both so
 * bindings and the page's counts refresh.
 */
using System.IO;

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

using Client.Management.Acap.Private.UI.Devices;

using WindowsClientApi.Common;

namespace Client.Management.Acap.Private.UI.AddLicenses
{
    internal class DeviceLicenseViewModel : ViewModelBase, IDeviceViewModel
    {
        private readonly IdDto deviceId;
        private readonly string address;
        private readonly string macAddress;

        public DeviceLicenseViewModel(IdDto deviceId, string address, string macAddress, string licenseKeyFilePath = null)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.RequiresNotNull(address);
            Parameter.RequiresNotNull(macAddress);

            this.deviceId = deviceId;
            this.address = address;
            this.macAddress = macAddress;
            // Assigned through the property setter, so the Information and HasLicense
            // notifications also fire here.
            LicenseKeyFilePath = licenseKeyFilePath;
        }

        public IdDto DeviceId => deviceId;

        public string Address => address;

        public string MacAddress => macAddress;

        public string Information
        {
            get
            {
                if (LicenseKeyFilePath is not null)
                {
                    return Path.GetFileName(LicenseKeyFilePath);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Based on Information rather than the raw path, so a path whose file name part is empty,
        /// such as one ending in a separator, counts as no license.
        /// </summary>
        public bool HasLicense => !string.IsNullOrEmpty(Information);

        public string LicenseKeyFilePath
        {
            get => Property(() => LicenseKeyFilePath);
            set
            {
                Property(() => LicenseKeyFilePath, value);
                OnPropertiesChanged(() => Information);
                OnPropertiesChanged(() => HasLicense);
            }
        }
    }
}
