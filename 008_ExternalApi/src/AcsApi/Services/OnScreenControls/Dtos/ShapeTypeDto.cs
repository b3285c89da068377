using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Shape type.
    /// </summary>
    [DataContract]
    public enum ShapeTypeDto
    {
        /// <summary>
        /// Shape type coordinate.
        /// </summary>
        [EnumMember]
        Coordinate,
        /// <summary>
        /// Shape type line.
        /// </summary>
        [EnumMember]
        Line,
        /// <summary>
        /// Shape type box.
        /// </summary>
        [EnumMember]
        Box,
        /// <summary>
        /// Shape type polygon.
        /// </summary>
        [EnumMember]
        Polygon
    }
}
