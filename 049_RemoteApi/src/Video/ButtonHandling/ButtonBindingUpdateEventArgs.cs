using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ButtonHandling {

    /// <summary>
    /// Server event: a button binding (map or camera) was added or deleted.
    /// </summary>
    [DataContract]
    public class ButtonBindingUpdateEventArgs : ServerEventArgs {

        public ButtonBindingUpdateEventArgs(ViewBindingDto binding, BindingActionDto action) {
            Binding = binding;
            Action = action;
        }

        [DataMember]
        public ViewBindingDto Binding { get; set; }

        [DataMember]
        public BindingActionDto Action { get; set; }
    }
}
