/*
 * Bundles the parameters that StartEnableDot1XRootJobAsync needs. These are the target device ids,
 * the EAPOL version, how the EAP identity is chosen, a user-defined identity string and the id of
 * the CA certificate to use.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    public class EnableDot1XRequestDto
    {
        public EnableDot1XRequestDto(
            IList<int> devices,
            int eapolVersion,
            IdEapTypeDto idEapType,
            string userDefinedIdEap,
            int certificateCAId)
        {
            this.Devices = devices;
            EapolVersion = eapolVersion;
            IdEapType = idEapType;
            UserDefinedIdEap = userDefinedIdEap;
            // The constructor parameter certificateCAId is stored in CACertificateId.
            CACertificateId = certificateCAId;
        }

        [DataMember]
        public IList<int> Devices { get; set; }

        [DataMember]
        public int EapolVersion { get; set; }

        [DataMember]
        public IdEapTypeDto IdEapType { get; set; }

        /// <summary>
        /// This value is stored whatever IdEapType holds; nothing here ties it to the UserDefined
        /// choice.
        /// </summary>
        [DataMember]
        public string UserDefinedIdEap { get; set; }

        [DataMember]
        public int CACertificateId { get; set; }
    }
}
