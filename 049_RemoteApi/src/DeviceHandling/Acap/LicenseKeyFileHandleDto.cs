namespace WindowsClientApi.DeviceHandling.Acap
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Data Transfer Object version of LicenseKeyFileHandle.
    /// </summary>
    [DataContract]
    public class LicenseKeyFileHandleDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="LicenseKeyFileHandleDto" /> instance.
        /// </summary>
        public LicenseKeyFileHandleDto(Guid handle, int deviceId)
        {
            // The handle refers to stored license data, not the data itself.
            Handle = handle;
            // The device id ties this license key to one device.
            DeviceId = deviceId;
        }

        /// <summary>
        /// License key file handle
        /// </summary>
        [DataMember]
        public Guid Handle { get; private set; }

        /// <summary>
        /// Specifies which device the license key belongs to.
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }
    }
}
