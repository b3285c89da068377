namespace Client.Application.Hotkeys
{
    using System;
    using Client.Application.Hotkeys.Private.Data;

    /// <summary>
    /// Event args for the JogHandler_KeyCommand event.
    /// </summary>
    public class JogShuttleEventArgs : EventArgs
    {
        private readonly TelvonexJogShuttleState state;

        /// <summary>
        /// Initializes a new instance of the <see cref="JogShuttleEventArgs"/> class.
        /// </summary>
        /// <param name="state">Current state of the jog shuttle.</param>
        public JogShuttleEventArgs(TelvonexJogShuttleState state)
        {
            this.state = state;
        }

        public TelvonexJogShuttleState State
        {
            get { return state; }
        }

        /// <summary>
        /// Gets the index of the button that was last pressed and not released.
        /// </summary>
        public int KeyDownIndex
        {
            // Returns the lowest set index, not the most recent one; -1 when no button command is
            // set.
            get
            {
                var buttonCommands = state.GetButtonCommands();
                for (var index = 0; index < buttonCommands.Length; index++)
                {
                    if (buttonCommands[index])
                    {
                        return index;
                    }
                }

                return -1;
            }
        }
    }
}
