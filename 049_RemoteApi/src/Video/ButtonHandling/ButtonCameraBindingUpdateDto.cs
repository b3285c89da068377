/*
 * Sends a camera's button configuration ids as one ordered list, so a list position rather than a
 * per-item field carries the order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling {
    [DataContract]
    public class ButtonCameraBindingUpdateDto {
        public ButtonCameraBindingUpdateDto() {
            // DataContractSerializer doesn't run constructors, so a deserialized instance has this
            // list only if the payload carries it.
            OrderedButtonConfigurations = new List<int>();
        }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]

        public IList<int> OrderedButtonConfigurations { get; set; }
    }
}
