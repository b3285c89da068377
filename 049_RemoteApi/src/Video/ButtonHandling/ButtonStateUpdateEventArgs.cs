using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

    /// <summary>
    /// Server event: a button changed state.
    /// </summary>
    [DataContract]
    public class ButtonStateUpdateEventArgs : ServerEventArgs {

        public ButtonStateUpdateEventArgs(int buttonId, ButtonStateDto newState, DateTime occurredAt) {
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
