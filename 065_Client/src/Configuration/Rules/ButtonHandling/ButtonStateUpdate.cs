/*
 * Records that a button moved to a new state and the time this happened; the constructor fixes all
 * three values.
 */
using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonStateUpdate
    {
        public ButtonStateUpdate(int buttonId, ButtonState newState, DateTime occurredAt)
        {
            ButtonId = buttonId;
            NewState = newState;
            OccurredAt = occurredAt;
        }

        public int ButtonId { get; private set; }

        public ButtonState NewState { get; private set; }

        public DateTime OccurredAt { get; private set; }
    }
}
