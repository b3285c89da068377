/*
 * The answer to an on-screen control request: a response flag, a VMS hint, a value type and the
 * value as text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.OnScreenControl
{
    [DataContract]
    public class OnScreenControlResponseDto : Dto
    {
        [DataMember]
        public bool IsResponse { get; set; }
        [DataMember]
        public ResponseVmsHintDto VmsHint { get; set; }

        /// <summary>
        /// The suppression lets the property keep the name Type to mirror the JSON, even though it
        /// matches GetType.
        /// </summary>
        [DataMember]
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods",
            Justification = "Mirroring property JSON response")]
        public ResponseValueTypeDto Type { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
