namespace Client.Application.Hotkeys
{
    using System;

    /// <summary>
    /// Event args for the Joystick class.
    /// </summary>
    public class JoystickEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoystickEventArgs"/> class.
        /// </summary>
        /// <param name="state">The joystick state.</param>
        public JoystickEventArgs(TelvonexJoystickState state)
        {
            // The state object is shared with the caller, so later changes to it are seen here.
            State = state;
        }

        /// <summary>
        /// Gets the joystick state.
        /// </summary>
        public TelvonexJoystickState State { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the joystick should handle the mouse cursor movement, default is off.
        /// </summary>
        public bool OverrideCursorMovement { get; set; }
    }
}
