using System.Windows.Input;

namespace Client.Common.UI.UIHelpers.Private
{
    /// <summary>
    /// Reads the modifier keys held down right now from the WPF keyboard.
    /// </summary>
    public class KeyboardReader : IKeyboardReader
    {
        public ModifierKeys GetModifierKeys()
        {
            return Keyboard.Modifiers;
        }
    }
}
