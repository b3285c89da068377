/*
 * Carries a device id and its version as a data-contract message, with both values fixed at
 * construction.
 */
using System;
using Telvonex.Core.Contracts;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Acap
{
    [DataContract]
    public class AcapFileVersionDto : WindowsClientApi.Common.Dto
    {
        public AcapFileVersionDto(int deviceId, Version version)
        {
            // Rejects a null version before either property is set.
            Parameter.RequiresNotNull(version);

            this.DeviceId = deviceId;
            this.Version = version;
        }

        [DataMember]
        public int DeviceId { get; private set; }

        [DataMember]
        public Version Version { get; private set; }
    }
}
