/*
 * Pairs a button binding with the action to perform on it; both values are set once by the
 * constructor.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public class BindingUpdate
    {
        public BindingUpdate(ButtonBinding binding, BindingAction action)
        {
            Binding = binding;
            Action = action;
        }

        public ButtonBinding Binding { get; private set; }

        public BindingAction Action { get; private set; }
    }
}
