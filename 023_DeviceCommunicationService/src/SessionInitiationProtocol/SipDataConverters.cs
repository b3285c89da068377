/*
 * Extension methods copy SIP configuration and SIP account values between the JSON wire types and
 * the service's data types, in both directions. Each method builds a new object and copies scalar
 * values directly. The configuration methods also rebuild the STUN, TURN and attribute lists item
 * by item with Select and ToList, so the result shares no list or element objects with its source.
 * No method checks its argument or those lists for null.
 */
using System.Linq;
using DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public static class SipDataConverters
    {
        /// <summary>
        /// A null json argument throws when the first property is read. A null StunServers,
        /// TurnServers or Attribute list makes Enumerable.Select throw ArgumentNullException.
        /// </summary>
        public static SipConfigurationData ToSipConfigurationData(this SipConfigurationJson json)
        {
            return new SipConfigurationData
            {
                SipEnabled = json.SipEnabled,
                SipPort = json.SipPort,
                SipTlsPort = json.SipTlsPort,
                StunEnabled = json.StunEnabled,
                StunServers = json.StunServers.Select(x => new SipConfigurationStunServer()
                {
                    Server = x.Server
                }).ToList(),
                TurnEnabled = json.TurnEnabled,
                TurnServers = json.TurnServers.Select(x => new SipConfigurationTurnServer
                {
                    Server = x.Server, UserName = x.UserName, Password = x.Password
                }).ToList(),
                IceEnabled = json.IceEnabled,
                AllowIncomingCalls = json.AllowIncomingCalls,
                Attribute = json.Attribute.Select(x => new SipConfigurationAttribute()
                {
                    Name = x.Name,
                    Value = x.Value
                }).ToList(),
                RtpStartPort = json.RtpStartPort,
                CallingTimeout = json.CallingTimeout,
                AnsweringTimeout = json.AnsweringTimeout
            };
        }

        /// <summary>
        /// This method is the inverse of ToSipConfigurationData. The lists on SipConfigurationData
        /// start empty, so a freshly built data object gives empty JSON arrays rather than null.
        /// </summary>
        public static SipConfigurationJson ToSipConfigurationDataJson(this SipConfigurationData data)
        {
            return new SipConfigurationJson()
            {
                SipEnabled = data.SipEnabled,
                SipPort = data.SipPort,
                SipTlsPort = data.SipTlsPort,
                StunEnabled = data.StunEnabled,
                StunServers = data.StunServers.Select(x => new SipConfigurationStunServerJson()
                {
                    Server = x.Server
                }).ToList(),
                TurnEnabled = data.TurnEnabled,
                TurnServers = data.TurnServers.Select(x => new SipConfigurationTurnServerJson
                {
                    Server = x.Server, UserName = x.UserName, Password = x.Password
                }).ToList(),
                IceEnabled = data.IceEnabled,
                AllowIncomingCalls = data.AllowIncomingCalls,
                Attribute = data.Attribute.Select(x => new SipConfigurationAttributeJson()
                {
                    Name = x.Name,
                    Value = x.Value
                }).ToList(),
                RtpStartPort = data.RtpStartPort,
                CallingTimeout = data.CallingTimeout,
                AnsweringTimeout = data.AnsweringTimeout
            };
        }

        /// <summary>
        /// Copies fourteen properties one to one. Domain receives the value that was read from the
        /// "PublicDomain" key.
        /// </summary>
        public static SipAccountData ToSipAccountData(this SipAccountJson json)
        {
            return new SipAccountData
            {
                Id = json.Id,
                Enabled = json.Enabled,
                Name = json.Name,
                CallerId = json.CallerId,
                UserId = json.UserId,
                AuthenticationId = json.AuthenticationId,
                Password = json.Password,
                Registrar = json.Registrar,
                Domain = json.Domain,
                IsDefault = json.IsDefault,
                AutoAnswerEnabled = json.AutoAnswerEnabled,
                TransportMode = json.TransportMode,
                DtmfConfigurationId = json.DtmfConfigurationId,
                Certificate = json.Certificate
            };
        }

        /// <summary>
        /// This method is the reverse of ToSipAccountData and lists the same fourteen properties. A
        /// property added to one method but not the other is dropped in that direction.
        /// </summary>
        public static SipAccountJson ToSipAccountJson(this SipAccountData data)
        {
            return new SipAccountJson
            {
                Id = data.Id,
                Enabled = data.Enabled,
                Name = data.Name,
                CallerId = data.CallerId,
                UserId = data.UserId,
                AuthenticationId = data.AuthenticationId,
                Password = data.Password,
                Registrar = data.Registrar,
                Domain = data.Domain,
                IsDefault = data.IsDefault,
                AutoAnswerEnabled = data.AutoAnswerEnabled,
                DtmfConfigurationId = data.DtmfConfigurationId,
                TransportMode = data.TransportMode,
                Certificate = data.Certificate
            };
        }
    }
}
