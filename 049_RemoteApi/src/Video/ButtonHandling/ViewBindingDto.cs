/*
 * Common base for the bindings of a button configuration to a view. The KnownType attributes let
 * the serializer accept either subclass wherever this type is declared.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

	[KnownType(typeof(ButtonMapBindingDto))]
	[KnownType(typeof(ButtonCameraBindingDto))]
    [DataContract]
    public abstract class ViewBindingDto : Dto {

        protected ViewBindingDto(int buttonConfigurationId) {
            ButtonConfigurationId = buttonConfigurationId;
        }

        [DataMember]
        public int ButtonConfigurationId { get; set; }
    }
}
