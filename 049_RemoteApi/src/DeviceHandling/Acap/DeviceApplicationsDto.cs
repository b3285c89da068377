using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Contains information about the installed applications on devices.
    /// </summary>
    [DataContract]
    public class DeviceApplicationsDto : Dto
    {
        /// <summary>
        /// Without a server id, the item is stamped with ServerGuid from the base.
        /// </summary>
        public DeviceApplicationsDto(int deviceId, ResultCode resultCode, IList<string> applicationNames)
            : this(ServerGuid, deviceId, resultCode, applicationNames)
        {
        }

        /// <summary>
        /// Pass an empty or null name list unless resultCode is Success, as ApplicationNames
        /// promises its readers; nothing here checks that rule, and the list is stored as passed.
        /// </summary>
        public DeviceApplicationsDto(Guid serverId, int deviceId, ResultCode resultCode, IList<string> applicationNames)
            : base(serverId)
        {
            DeviceId = deviceId;
            ResultCode = resultCode;
            ApplicationNames = applicationNames;
        }

        /// <summary>
        /// Creates an instance of <see cref="DeviceApplicationsDto"/>.
        /// Needed for Unit Testing - Don't remove!
        /// </summary>
        private DeviceApplicationsDto()
        {
        }

        /// <summary>
        /// Id of the updated device.
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }

        /// <summary>
        /// Result code of the applications list operation.
        /// </summary>
        [DataMember]
        public ResultCode ResultCode { get; private set; }

        /// <summary>
        /// List of application names installed on the device, if it was collected.
        /// Empty or null if <see cref="ResultCode"/> is not
        /// <see cref="ResultCode.Success"/>
        /// </summary>
        [DataMember]
        public IList<string> ApplicationNames { get; private set; }
    }
}
