using System;

namespace Client.Application.Notifications.Private
{
    /// <summary>
    /// Reports global key presses so that a notification can react to user activity.
    /// </summary>
    public interface IKeyboardInput
    {
        event EventHandler<EventArgs> KeyBoardKeyPressed;

        /// <summary>
        /// Dispose removes the input hook.
        /// </summary>
        void Dispose();
    }
}
