/*
 * Requests a change to one button configuration: the id it targets, the new configuration and the
 * action to perform.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling {
    [DataContract]
    public class ButtonConfigurationUpdateDto {

        /// <summary>
        /// ButtonConfigurationId is passed apart from Button, so the target is named even when
        /// Button is null.
        /// </summary>
        public ButtonConfigurationUpdateDto(int buttonConfigurationId, ButtonConfigurationDto button, ButtonConfigurationActionDto action) {
            ButtonConfigurationId = buttonConfigurationId;
            Button = button;
            Action = action;
        }

        [DataMember]
        public int ButtonConfigurationId {
            get; set;
        }

        [DataMember]
        public ButtonConfigurationDto Button {
            get; set;
        }
        
        [DataMember]
        public ButtonConfigurationActionDto Action {
            get; set;
        }
    }
}
