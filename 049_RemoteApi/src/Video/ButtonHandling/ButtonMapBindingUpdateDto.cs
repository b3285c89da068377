/*
 * Sends a map id with its button bindings. With no constructor, MapId starts at 0 and Bindings
 * starts at null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling {
    [DataContract]
    public class ButtonMapBindingUpdateDto {
        [DataMember]
        public int MapId { get; set; }
        [DataMember]
        public IEnumerable<ButtonMapBindingDto> Bindings { get; set; }
    }
}
