/*
 * Bundles button-handling data into one payload: the button configurations and their camera and
 * map bindings, which point back to buttons by ButtonConfigurationId.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

	[DataContract]
	public class ButtonConfigurationDataDto : Dto {

		/// <summary>
		/// The parameterless form leaves all three lists null, so readers of such an instance must
		/// allow for null.
		/// </summary>
		public ButtonConfigurationDataDto() {}

		public ButtonConfigurationDataDto(IList<ButtonConfigurationDto> buttons, IList<ButtonCameraBindingDto> cameraBindings, IList<ButtonMapBindingDto> mapBindings) {
			ButtonConfigurations = buttons;
			CameraBindings = cameraBindings;
			MapBindings = mapBindings;
		}

		[DataMember]
		public IList<ButtonConfigurationDto> ButtonConfigurations { get; private set; }

		[DataMember]
		public IList<ButtonCameraBindingDto> CameraBindings { get; private set; }

		[DataMember]
		public IList<ButtonMapBindingDto> MapBindings { get; private set; }
	}
}
