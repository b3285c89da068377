/*
 * An immutable set of SIP settings in which each value is optional, and null means the setting is
 * not given. The constructor stores every argument as passed, and NonNullCount reports how many of
 * the settings are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    public class SipSettingsParameters
    {
        /// <summary>
        /// Values are stored as passed, without any range or format check.
        /// </summary>
        public SipSettingsParameters(
            bool? sipEnable,
            bool? allowIncomingCalls,
            int? callingTimeout,
            int? incomingCallingTimeout,
            MaxCallDuration? maxCallDuration,
            int? sipPort,
            int? tlsPort,
            int? rtpStartPort,
            bool? iceEnable,
            bool? turnEnable,
            string? turnServerAddress,
            string? turnUserName,
            string? turnPassword,
            bool? stunEnable,
            string? stunServerAddress,
            StreamDirection? audioDirection,
            int? dtmfPayloadType
        )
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
        public bool? SipEnable { get; }
        public bool? AllowIncomingCalls { get; }
        public int? CallingTimeout { get; }
        public int? IncomingCallingTimeout { get; }
        public MaxCallDuration? MaxCallDuration { get; }
        public int? SipPort { get; }
        public int? TlsPort { get; }
        public int? RtpStartPort { get; }
        public bool? IceEnable { get; }
        public bool? TurnEnable { get; }
        public string? TurnServerAddress { get; }
        public string? TurnUserName { get; }
        public string? TurnPassword { get; }
        public bool? StunEnable { get; }
        public string? StunServerAddress { get; }
        public StreamDirection? AudioDirection { get; }
        public int? DtmfPayloadType { get; }
        /// <summary>
        /// Builds one flag per setting that is true when the setting is missing, then counts the
        /// false flags, which are the present settings, giving a result from 0 to 17. For example,
        /// if only SipPort and TurnPassword are given, the result is 2. An empty string counts as
        /// present, since only null is checked. A setting added to the class must also be added to
        /// this list.
        /// </summary>
        public int NonNullCount => new List<bool>()
        {
            !SipEnable.HasValue,
            !AllowIncomingCalls.HasValue,
            !CallingTimeout.HasValue,
            !IncomingCallingTimeout.HasValue,
            MaxCallDuration == null,
            !SipPort.HasValue,
            !TlsPort.HasValue,
            !RtpStartPort.HasValue,
            !IceEnable.HasValue,
            !TurnEnable.HasValue,
            TurnServerAddress == null,
            TurnUserName == null,
            TurnPassword == null,
            !StunEnable.HasValue,
            StunServerAddress == null,
            !AudioDirection.HasValue,
            !DtmfPayloadType.HasValue
        }.Where(x => !x).Count();
    }
}
