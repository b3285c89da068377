/*
 * Describes one button's stored configuration: its labels, tooltip, whether it toggles and its
 * current state. Id and version go to the DBDto base.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

	[DataContract]
	public class ButtonConfigurationDto : DBDto {

        /// <summary>
        /// UntoggleLabel is stored whatever IsToggleButton says, and nothing ties the two together.
        /// The setters are protected, so derived types can change values after construction.
        /// </summary>
        public ButtonConfigurationDto(int? id, int? version, string label, string toolTip, bool isToggleButton,
                                      string untoggleLabel, ButtonStateDto buttonState) : base(id, version) {

            Label            = label;
            ToolTip          = toolTip;
            IsToggleButton   = isToggleButton;
            UntoggleLabel    = untoggleLabel;
            ButtonState      = buttonState;
        }

        [DataMember]
        public string Label { get; protected set; }

        [DataMember]
        public string ToolTip { get; protected set; }

        [DataMember]
        public bool IsToggleButton { get; protected set; }

        [DataMember]
        public string UntoggleLabel { get; protected set; }

        [DataMember]
        public ButtonStateDto ButtonState { get; protected set; }
    }
}
