namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    using System.Runtime.Serialization;

    /// <summary>
    /// SIP settings to set on a device; a null value leaves the device's setting as it is.
    /// </summary>
    [DataContract]
    public class SipSettingsParametersDto
    {
        public SipSettingsParametersDto(
            bool? sipEnable,
            bool? allowIncomingCalls,
            int? callingTimeout,
            int? incomingCallingTimeout,
            MaxCallDurationDto maxCallDuration,
            int? sipPort,
            int? tlsPort,
            int? rtpStartPort,
            bool? iceEnable,
            bool? turnEnable,
            string turnServerAddress,
            string turnUserName,
            string turnPassword,
            bool? stunEnable,
            string stunServerAddress,
            StreamDirection? audioDirection,
            int? dtmfPayloadType)
        {
            SipEnable = sipEnable;
            AllowIncomingCalls = allowIncomingCalls;
            CallingTimeout = callingTimeout;
            IncomingCallingTimeout = incomingCallingTimeout;
            MaxCallDuration = maxCallDuration;
            SipPort = sipPort;
            TlsPort = tlsPort;
            RtpStartPort = rtpStartPort;
            IceEnable = iceEnable;
            TurnEnable = turnEnable;
            TurnServerAddress = turnServerAddress;
            TurnUserName = turnUserName;
            TurnPassword = turnPassword;
            StunEnable = stunEnable;
            StunServerAddress = stunServerAddress;
            AudioDirection = audioDirection;
            DtmfPayloadType = dtmfPayloadType;
        }

        [DataMember] public bool? SipEnable { get; private set; }
        [DataMember] public bool? AllowIncomingCalls { get; private set; }
        [DataMember] public int? CallingTimeout { get; private set; }
        [DataMember] public int? IncomingCallingTimeout { get; private set; }
        [DataMember] public MaxCallDurationDto MaxCallDuration { get; private set; }
        [DataMember] public int? SipPort { get; private set; }
        [DataMember] public int? TlsPort { get; private set; }
        [DataMember] public int? RtpStartPort { get; private set; }
        [DataMember] public bool? IceEnable { get; private set; }
        [DataMember] public bool? TurnEnable { get; private set; }
        [DataMember] public string TurnServerAddress { get; private set; }
        [DataMember] public string TurnUserName { get; private set; }
        [DataMember] public string TurnPassword { get; private set; }
        [DataMember] public bool? StunEnable { get; private set; }
        [DataMember] public string StunServerAddress { get; private set; }
        [DataMember] public StreamDirection? AudioDirection { get; private set; }
        [DataMember] public int? DtmfPayloadType { get; private set; }
    }
}
