namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The SIP accounts to add to one device.
    /// </summary>
    [DataContract]
    public class DeviceSipAddAccountsDto
    {
        public DeviceSipAddAccountsDto(IdDto deviceId, IList<SipAddAccountParametersDto> accounts)
        {
            DeviceId = deviceId;
            Accounts = accounts;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public IList<SipAddAccountParametersDto> Accounts { get; private set; }
    }
}
