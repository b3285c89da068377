/*
 * One on-screen control feature: its names, info text, the request to send (type, payload and
 * URL), a JSON template, the channel, user types and parameters. The constructor starts Users and
 * Parameters as empty lists so callers can add to them at once. Members without [DataMember] stay
 * inside the process and are not part of the contract.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.OnScreenControl
{
    [DataContract]
    public class FeatureDto : Dto
    {
        public FeatureDto()
        {
            Parameters = new List<ParameterBaseDto>();
            Users = new List<UserTypeDto>();
        }

        [DataMember]
        public IList<UserTypeDto> Users { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string NiceName { get; set; }
        [DataMember]
        public string Info { get; set; }
        [DataMember]
        public string RequestType { get; set; }
        [DataMember]
        public string RequestPayload { get; set; }
        /// <summary>
        /// Kept as a string to mirror the JSON; the suppression turns off the code-analysis rule
        /// that asks for a Uri type.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings",
            Justification = "Mirroring property JSON response")]
        [DataMember]
        public string RequestUrl { get; set; }
        [DataMember]
        public string JsonTemplate { get; set; }
        [DataMember]
        public bool Response { get; set; }

        public string VmsHint { get; set; }

        /// <summary>
        /// Has no [DataMember], so it is dropped when serialized, the same as VmsHint.
        /// </summary>
        public string VmsRequirement { get; set; }

        /// <summary>
        /// As the server's on-screen control feature: a null Channel means no channel was given.
        /// VmsHints and VmsRequirements, like VmsHint, are not serialized.
        /// </summary>
        [DataMember]
        public int? Channel { get; set; }
        public IReadOnlyList<string> VmsHints { get; set; }
        public IReadOnlyList<string> VmsRequirements { get; set; }

        [DataMember]
        public IList<ParameterBaseDto> Parameters { get; set; }
    }
}
