using System;

namespace Client.Application.Notifications.Private
{
    /// <summary>
    /// Reports global mouse movement so that a notification can react to user activity.
    /// </summary>
    public interface IMouseInput
    {
        event EventHandler<EventArgs> MouseMoved;

        /// <summary>
        /// Dispose removes the input hook.
        /// </summary>
        void Dispose();
    }
}
