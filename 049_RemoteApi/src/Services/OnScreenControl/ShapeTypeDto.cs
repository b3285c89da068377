/*
 * Kinds of shape: a single coordinate (0), a line (1), a box (2) or a polygon (3).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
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
