/*
 * Describes one control that a FeatureGroupDto lists, as a read-only record of display text, an
 * optional channel, request details, a response flag, user types, VMS hints and requirements, and
 * parameters. All values come in through the constructor and are stored as given, with no checks.
 * The DataContract attribute makes serialization opt-in, so only members marked DataMember take
 * part.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class FeatureDto
    {
        public FeatureDto(string info, string name, string niceName, int? channel, string requestType, string requestPayload, string jsonTemplate, string requestUrl, bool response, IList<UserTypeDto> users, IReadOnlyList<string> vmsHints, IReadOnlyList<string> vmsRequirements, IList<ParameterBaseDto> parameters)
        {
            Info = info;
            Name = name;
            NiceName = niceName;
            // Null when no channel is given; being nullable keeps "no channel" apart from channel
            // 0.
            Channel = channel;
            RequestType = requestType;
            RequestPayload = requestPayload;
            JsonTemplate = jsonTemplate;
            RequestUrl = requestUrl;
            Response = response;
            Users = users;
            VmsHints = vmsHints;
            VmsRequirements = vmsRequirements;
            Parameters = parameters;
        }

        [System.Runtime.Serialization.DataMember]
        public IList<UserTypeDto> Users { get; }

        [System.Runtime.Serialization.DataMember]
        public string Name { get; }

        [System.Runtime.Serialization.DataMember]
        public string NiceName { get; }

        [System.Runtime.Serialization.DataMember]
        public string Info { get; }

        [System.Runtime.Serialization.DataMember]
        public int? Channel { get; }

        [System.Runtime.Serialization.DataMember]
        public string RequestType { get; }

        [System.Runtime.Serialization.DataMember]
        public string RequestPayload { get; }

        [System.Runtime.Serialization.DataMember]
        public string RequestUrl { get; }

        [System.Runtime.Serialization.DataMember]
        public string JsonTemplate { get; }

        [System.Runtime.Serialization.DataMember]
        public bool Response { get; }

        /// <summary>
        /// Has no DataMember attribute, so under the DataContract rules it is left out of
        /// serialized output, as is VmsRequirements below.
        /// </summary>
        public IReadOnlyList<string> VmsHints { get; }
        
        public IReadOnlyList<string> VmsRequirements { get; }

        [System.Runtime.Serialization.DataMember]
        public IList<ParameterBaseDto> Parameters { get; }
    }
}
