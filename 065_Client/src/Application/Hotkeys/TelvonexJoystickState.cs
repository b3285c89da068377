/*
 * Holds one joystick reading: axis values, detection flags and three fixed 12-slot button arrays
 * for held, pressed and released buttons. The setters ignore indexes of 12 or more, so those
 * buttons are dropped without notice. Recording a press or a release also sets the matching
 * detection flag.
 */
namespace Client.Application.Hotkeys
{
    public class TelvonexJoystickState
    {
        private const int MaxNbrOfSupportedButtons = 12;
        private readonly bool[] buttons = new bool[MaxNbrOfSupportedButtons];
        private readonly bool[] buttonDowns = new bool[MaxNbrOfSupportedButtons];
        private readonly bool[] buttonUps = new bool[MaxNbrOfSupportedButtons];

        public int X { get; set; }

        public int Y { get; set; }

        public int Z { get; set; }

        public bool IsMoveDetected { get; set; }

        public bool IsZoomDetected { get; set; }

        public bool IsButtonDownDetected { get; set; }

        public bool IsButtonUpDetected { get; set; }

        /// <summary>
        /// Returns the lowest index marked as pressed, or -1 when none is. With presses at 3 and 7
        /// it gives 3.
        /// </summary>
        public int ButtonDownIndex
        {
            get
            {
                for (int i = 0; i <= buttonDowns.Length - 1; i++)
                {
                    if (buttonDowns[i])
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the backing array itself, so writes by a caller change this state; the same
        /// holds for the down and up arrays.
        /// </summary>
        public bool[] GetButtons()
        {
            return buttons;
        }

        public void SetButton(int index, bool pressed)
        {
            if (index < MaxNbrOfSupportedButtons)
            {
                buttons[index] = pressed;
            }
        }

        public bool[] GetButtonDowns()
        {
            return buttonDowns;
        }

        public bool[] GetButtonUps()
        {
            return buttonUps;
        }

        /// <summary>
        /// Sets only the flag for this index; earlier downs stay marked, and ButtonDownIndex
        /// reports the lowest of them.
        /// </summary>
        public void SetButtonDown(int index)
        {
            if (index < MaxNbrOfSupportedButtons)
            {
                buttonDowns[index] = true;
                IsButtonDownDetected = true;
            }
        }

        public void SetButtonUp(int index)
        {
            if (index < MaxNbrOfSupportedButtons)
            {
                buttonUps[index] = true;
                IsButtonUpDetected = true;
            }
        }

        public bool IsButtonPressed(int index)
        {
            // Indexes of 12 or more read as not pressed instead of going out of range.
            return index < MaxNbrOfSupportedButtons && buttons[index];
        }
    }
}
