/*
 * Data-contract request carrying a server id, which is passed to the base type, plus a Devices
 * list and a CertificateCAId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public class EnableDot1XRequestDto : WindowsClientApi.Common.Dto
    {
        public EnableDot1XRequestDto(Guid serverId, IReadOnlyList<int> devices, int certificateCAId) : base(serverId)
        {
            // Keeps the caller's list reference; no copy or null check is made here.
            Devices = devices;
            this.CertificateCAId = certificateCAId;
        }

        [DataMember]
        public IReadOnlyList<int> Devices { get; }

        [DataMember]
        public int CertificateCAId { get; }
    }
}
