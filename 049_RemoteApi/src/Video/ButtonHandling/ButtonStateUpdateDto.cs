/*
 * Reports a button's new state, keyed by the button's id, together with the DateTime at which the
 * change occurred.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling {

    [DataContract]
    public class ButtonStateUpdateDto {

        public ButtonStateUpdateDto(int buttonId, ButtonStateDto newState, DateTime occurredAt) {
            ButtonId = buttonId;
            NewState = newState;
            OccurredAt = occurredAt;
        }

        [DataMember]
        public int ButtonId { get; set; }

        [DataMember]
        public ButtonStateDto NewState { get; set; }

        [DataMember]
        public DateTime OccurredAt { get; set; }
    }
}
