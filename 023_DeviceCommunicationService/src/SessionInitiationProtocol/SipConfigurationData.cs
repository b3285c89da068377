/*
 * Holds the SIP configuration in the service's own model, apart from the JSON wire types.
 * SipDataConverters maps it to and from SipConfigurationJson one property at a time. The three
 * lists start empty rather than null, so a new instance converts to JSON without null checks. A
 * setter can still assign null to any of them.
 */
using System.Collections.Generic;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class SipConfigurationData
    {
        /// <summary>
        /// ToSipConfigurationDataJson calls Select on each of these lists, so assigning null to one
        /// makes that conversion throw.
        /// </summary>
        public List<SipConfigurationStunServer> StunServers { get; set; } = new List<SipConfigurationStunServer>();
        public List<SipConfigurationTurnServer> TurnServers { get; set; } = new List<SipConfigurationTurnServer>();
        public List<SipConfigurationAttribute> Attribute { get; set; } = new List<SipConfigurationAttribute>();
        public bool SipEnabled { get; set; }
        public int SipPort { get; set; }
        public int SipTlsPort { get; set; }
        public bool StunEnabled { get; set; }
        public bool TurnEnabled { get; set; }
        public bool IceEnabled { get; set; }
        public bool AllowIncomingCalls { get; set; }
        public int RtpStartPort { get; set; }
        public int CallingTimeout { get; set; }
        public int AnsweringTimeout { get; set; }
    }

    public class SipConfigurationStunServer
    {
        public string Server { get; set; }
    }

    public class SipConfigurationTurnServer
    {
        public string Server { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class SipConfigurationAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
