using Newtonsoft.Json;
using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Parameter type
    /// </summary>
    [DataContract]
    public enum ParameterTypeDto
    {
        /// <summary>
        /// JSON context parameter type.
        /// Client is expected to wrap the context in a Json string before sending it.
        /// </summary>
        /// <remarks>
        /// Context is typically used to send structured data, e.g. text input areas, to camera.
        /// </remarks>
        [EnumMember]
        JsonContext,
        /// <summary>
        /// Fixed JSON parameter type.
        /// </summary>
        /// <remarks>
        /// Client is expected to wrap the context in a Json string before sending it.
        /// </remarks>
        [EnumMember]
        JsonFixed,
        /// <summary>
        /// Key-only JSON parameter type.
        /// </summary>
        /// <remarks>
        /// Client is expected to wrap the context in a Json string before sending it.
        /// </remarks>
        [EnumMember]
        JsonKeyOnly,
        /// <summary>
        /// Multi options parameter type.
        /// </summary>
        [EnumMember]
        MultiOptions,
        /// <summary>
        /// Range parameter type.
        /// </summary>
        [EnumMember]
        Range,
        /// <summary>
        /// Shape parameter type.
        /// </summary>
        [EnumMember]
        Shape,
        /// <summary>
        /// String parameter type.
        /// </summary>
        [EnumMember]
        String,
        /// <summary>
        /// JSON toggle state parameter type.
        /// Client is expected to wrap state in a Json string before sending.
        /// Client is expected to unwrap then unwrap the state to read the actual state.
        /// </summary>
        [EnumMember]
        JsonToggleState,
        /// <summary>
        /// JSON coordinate parameter type.
        /// Client must represent coordinate in a Json string before sending.
        /// Client must navigate the "point" key-override from the result Json to read the value.
        /// </summary>
        [EnumMember]
        JsonCoordinate
    }
}
