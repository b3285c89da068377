using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

    /// <summary>
    /// Server event: a button configuration was added, updated or removed.
    /// </summary>
    [DataContract]
    public class ButtonConfigurationUpdateEventArgs : ServerEventArgs {

        public ButtonConfigurationUpdateEventArgs(int buttonConfigurationId, ButtonConfigurationDto button, ButtonConfigurationActionDto action) {
            ButtonConfigurationId = buttonConfigurationId;
            Button = button;
            Action = action;
        }

        [DataMember]
        public int ButtonConfigurationId { get; set; }

        [DataMember]
        public ButtonConfigurationDto Button { get; set; }

        [DataMember]
        public ButtonConfigurationActionDto Action { get; set; }
    }
}
