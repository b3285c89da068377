/*
 * The shape kinds a ShapeParameterDto can carry, with fixed numeric values from 0 to 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public enum ShapeTypeDto
    {
        [EnumMember]
        Coordinate = 0,
        [EnumMember]
        Line = 1,
        [EnumMember]
        Box = 2,
        [EnumMember]
        Polygon = 3
    }
}
