/*
 * A feature that holds child features; since it is itself a FeatureDto, groups can nest. Neither
 * constructor sets Features, so it stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{
    [DataContract]
    public class FeatureGroupDto : FeatureDto
    {        
        public FeatureGroupDto() : base()
        {            
        }

        public FeatureGroupDto(Guid featureId) : base(featureId)
        {
        }

        /// <summary>
        /// This is a group of sub features.
        /// </summary>
        [DataMember]
        public IList<FeatureDto> Features { get; set; }
    }
}
