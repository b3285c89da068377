/*
 * Describes one device feature that a client can show and trigger: its names and info, its request
 * type and URL, the user types allowed, and a list of typed parameters. The constructor starts
 * both lists empty for instances built in code. Deserialized instances get their lists from the
 * payload instead, because the data contract serializer skips constructors.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.DeviceFeatureControl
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
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "Mirroring property JSON response")]
        public string RequestUrl { get; set; }

        [DataMember]
        public bool Response { get; set; }

        /// <summary>
        /// VmsHint and VmsRequirement have no DataMember attribute, so they are not serialized and
        /// are null on the receiving side.
        /// </summary>
        public String VmsHint { get; set; }

        public String VmsRequirement { get; set; }

        [DataMember]
        public IList<ParameterBaseDto> Parameters { get; set; }
    }
}
