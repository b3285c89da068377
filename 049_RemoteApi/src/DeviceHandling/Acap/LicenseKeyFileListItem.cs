using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Represent one acap application file.
    /// </summary>
    [DataContract]
    public class LicenseKeyFileListItem : Dto
    {
        /// <summary>
        /// Pass -1 as deviceId for a key file that applies to all devices; no other value is
        /// checked.
        /// </summary>
        public LicenseKeyFileListItem(Guid licenseKeyFileHandle, int deviceId)
        {
            LicenseKeyFileHandle = licenseKeyFileHandle;
            DeviceId = deviceId;
        }

        /// <summary>
        /// The handle to the license key file.
        /// </summary>
        [DataMember]
        public Guid LicenseKeyFileHandle { get; private set; }

        /// <summary>
        /// Id of the device that the license file is for. -1 if the key file is valid for all devices.
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }
    }
}
