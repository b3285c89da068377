/*
 * Pairs a view binding with the action to apply to it. Binding is typed as the abstract
 * ViewBindingDto, so a camera or a map binding can travel here.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

    [DataContract]
	public class BindingUpdateDto {

        public BindingUpdateDto(ViewBindingDto binding, BindingActionDto action) {
            Binding = binding;
            Action = action;
        }

        [DataMember]
        public ViewBindingDto Binding { get; set; }

        [DataMember]
        public BindingActionDto Action { get; set; }
    }
}
