using System.Transactions;
using System.Windows.Input;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// Keyboard access behind an interface.
    /// </summary>
    public interface IKeyboardReader
    {
        /// <summary>
        /// Gets the modifiers key.
        /// </summary>
        /// <returns>The current modifier key state.</returns>
        ModifierKeys GetModifierKeys();
    }
}
