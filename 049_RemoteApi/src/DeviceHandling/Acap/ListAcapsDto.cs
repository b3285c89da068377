namespace WindowsClientApi.DeviceHandling.Acap
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Describes deployed device software per device
    /// </summary>
    [DataContract]
    public class DeviceAcapsDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="DeviceAcapsDto" /> instance.
        /// </summary>
        /// <param name="deviceId">Device id</param>
        /// <param name="resultCode">Result code from the device</param>
        /// <param name="acapData">Information about each deployed device software package</param>
        public DeviceAcapsDto(int deviceId, ResultCode resultCode, IReadOnlyList<AcapDataDto> acapData)
        {
            // The result code is carried per device, so one device failing does not stop the
            // others in a ListAcapsDto.
            DeviceId = deviceId;
            ResultCode = resultCode;
            // The package list for a failed device may be empty or null; check ResultCode before
            // reading it.
            AcapData = acapData;
        }

        /// <summary>
        /// Device id
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }

        /// <summary>
        /// Result code from the device
        /// </summary>
        [DataMember]
        public ResultCode ResultCode { get; private set; }

        /// <summary>
        /// Information about each deployed device software package
        /// </summary>
        [DataMember]
        public IReadOnlyList<AcapDataDto> AcapData { get; private set; }
    }

    /// <summary>
    /// Data Transfer Object describing the device software deployed on cameras.
    /// </summary>
    [DataContract]
    public class ListAcapsDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="ListAcapsDto" /> instance.
        /// </summary>
        /// <param name="deviceAcapsDtos">List of all device software packages per device.</param>
        public ListAcapsDto(IList<DeviceAcapsDto> deviceAcapsDtos)
        {
            // The list is kept by reference; changes the caller makes later are seen here.
            DeviceAcapsDtos = deviceAcapsDtos;
        }

        /// <summary>
        /// List of all device software packages per device.
        /// </summary>
        [DataMember]
        public IList<DeviceAcapsDto> DeviceAcapsDtos { get; private set; }
    }
}
