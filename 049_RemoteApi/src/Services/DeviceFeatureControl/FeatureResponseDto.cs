/*
 * The reply to a triggered feature: whether there is a response, a display or store hint, and the
 * value as a string tagged with its type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public class FeatureResponseDto : Dto
    {
        [DataMember]
        public bool IsResponse { get; set; }

        [DataMember]
        public ResponseVmsHintDto VmsHint { get; set; }

        [DataMember]
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Mirroring property JSON response")]
        public ResponseValueTypeDto Type { get; set; }

        /// <summary>
        /// The value is always a string, so read Type to know how to parse it; for example, Integer
        /// means text such as 42.
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
