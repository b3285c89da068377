using System;
using System.Threading.Tasks;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for hotkey continuous service.
    /// </summary>
    public interface IHotkeyContinuousService
    {
        /// <summary>
        /// Runs the action until key is released.
        /// </summary>
        /// <param name="hotkeyName">The hotkey name.</param>
        /// <param name="action">The action to run.</param>
        /// <param name="dueTime">The dueTime time for an action.</param>
        Task DoWhileAsync(HotkeyName hotkeyName, Action action, int dueTime);

        /// <summary>
        /// Cancels the ongoing operation.
        /// </summary>
        void CancelOperation();
    }
}
