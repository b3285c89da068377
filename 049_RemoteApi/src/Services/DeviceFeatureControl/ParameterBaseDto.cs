/*
 * Abstract base for feature parameters. The KnownType attributes name its four subclasses so the
 * serializer can rebuild the right subtype inside Parameters, and any new subclass needs its own
 * KnownType here.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    [KnownType(typeof(RangeParameterDto))]
    [KnownType(typeof(ShapeParameterDto))]
    [KnownType(typeof(MultiOptionsParameterDto))]
    [KnownType(typeof(StringParameterDto))]
    public abstract class ParameterBaseDto : Dto
    {
        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public string NiceName { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }
    }
}
