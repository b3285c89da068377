/*
 * Mutable snapshot of one jog-shuttle reading: the two wheel values, each with a flag saying
 * whether it moved, plus seven button flags that SetButtonCommand turns on.
 */
using Telvonex.Core.Logging;

namespace Client.Application.Hotkeys.Private.Data
{
    public class TelvonexJogShuttleState
    {
        private const  int   MaxNbrOfSupportedButtons = 7;

        private readonly bool[] buttonCommands;

        //---------------------------------------------------------
        public int  ShuttleWheel { get; set; }
        public bool IsShuttleWheelMoveDetected { get; set; }

        public int  JogWheel { get; set; }
        public bool IsJogWheelMoveDetected { get; set; }

        public bool IsButtonCommandDetected { get; set; }
        //---------------------------------------------------------

        public TelvonexJogShuttleState()
        {
            this.buttonCommands = new bool[MaxNbrOfSupportedButtons];
        }

        /// <summary>
        /// Returns the internal array itself, so callers see and can change the live flags. Nothing
        /// in this class clears them.
        /// </summary>
        public bool[] GetButtonCommands()
        {
            return this.buttonCommands;
        }

        public void SetButtonCommand(int index)
        {
            // Only the upper bound is checked: index 6 sets the last flag, while index 7 only logs
            // "Index 7 out of range".
            if (index < MaxNbrOfSupportedButtons)
            {
                this.buttonCommands[index]  = true;
                this.IsButtonCommandDetected = true;
            }
            else
            {
                Log.Info("Index {0} out of range", index);
            }
        }
    }
}
