using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Contains information about the installed applications on devices.
    /// </summary>
    [DataContract]
    public class ListApplicationsDto : Dto
    {
        /// <summary>
        /// Each entry carries its own result code, so one device failing does not fail the whole
        /// list.
        /// </summary>
        public ListApplicationsDto(IList<DeviceApplicationsDto> deviceApplicationsDtos)
        {
            DeviceApplicationsDtos = deviceApplicationsDtos;
        }

        /// <summary>
        /// Per device complete result of the list application request.
        /// </summary>
        [DataMember]
        public IList<DeviceApplicationsDto> DeviceApplicationsDtos { get; private set; }
    }
}
