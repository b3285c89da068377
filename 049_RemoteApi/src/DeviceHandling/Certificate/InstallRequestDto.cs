/*
 * Pairs one certificate id with one device id. A list of these tells
 * StartInstallCertificatesRootJobAsync which certificate to install on which device.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    public class InstallRequestDto : Dto
    {
        public InstallRequestDto(int certificateId, int deviceId)
        {
            CertificateId = certificateId;
            DeviceId = deviceId;
        }

        [DataMember]
        public int CertificateId { get; set; }

        [DataMember]
        public int DeviceId { get; set; }
    }
}
