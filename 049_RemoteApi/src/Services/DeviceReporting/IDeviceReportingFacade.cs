using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.DeviceReporting
{
    /// <summary>
    /// Builds device reports on demand for a chosen set of devices.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IDeviceReportingFacade
    {
        /// <summary>
        /// Create a device report 
        /// </summary>
        /// <param name="deviceList">List of the device IDs to create report for</param>
        /// <param name="informationTypes">List of the informationTypes to add in the report</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A list of deviceReportDataDto that contains the information of the devices</returns>
        Task<IList<DeviceReportDataDto>> CreateReportAsync(IList<IdDto> deviceList, IList<InformationType> informationTypes, CancellationToken ct);
    }

    /// <summary>
    /// Selects which fields a device report contains; new values must be added at the end to keep
    /// existing serialized numbers.
    /// </summary>
    [DataContract]
    public enum InformationType
    {
        [EnumMember]
        SerialNumber,

        [EnumMember]
        Status,

        [EnumMember]
        Address,

        [EnumMember]
        HostName,

        [EnumMember]
        Model,

        [EnumMember]
        Manufacturer,

        [EnumMember]
        Firmware,

        [EnumMember]
        Dhcp,

        [EnumMember]
        Tags,

        [EnumMember]
        UpnpName,

        [EnumMember]
        ServerName,
        [EnumMember] CameraNames,
        [EnumMember] Dot1XStatus,
        [EnumMember] HttpsStatus,
        [EnumMember] MACAddress,
        [EnumMember] Mac,
        [EnumMember] Name,
        [EnumMember] Server,
        [EnumMember] UpnpFriendlyName,
    }
}
