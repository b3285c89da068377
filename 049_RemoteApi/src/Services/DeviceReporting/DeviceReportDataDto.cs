using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Services.DeviceReporting
{
    /// <summary>
    /// Holds information about the result of a Prepare Report request.
    /// </summary>
    [KnownType(typeof(DeviceStatusDto))]
    [DataContract]
    public class DeviceReportDataDto : Dto
    {
        /// <summary>
        /// Initializes a new instance of the DeviceReportDto class.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="data">The data associated with the specified device id.</param>
        public DeviceReportDataDto(int deviceId, IDictionary<InformationType, object> data)
        {
            // Data is typed object, and the KnownType attribute lets DeviceStatusDto appear as a
            // value in it. Any other custom type stored there must also be made known to the
            // serializer.
            DeviceId = deviceId;
            // Stores the dictionary itself, not a copy.
            Data = data;
        }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        [DataMember]
        public int DeviceId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data associated with the specified device id.
        /// </summary>
        [DataMember]
        public IDictionary<InformationType, object> Data
        {
            get;
            private set;
        }
    }
}
