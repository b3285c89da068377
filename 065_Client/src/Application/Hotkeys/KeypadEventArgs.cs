/*
 * Carries one keypad button event: the button's index and whether the key is down, both fixed when
 * the object is built. Key reads the same index as a KEYPAD_BUTTON value by a plain cast, with no
 * check that the enum defines that value.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using TelvonexJoystickModuleLib;

    public class KeypadEventArgs : EventArgs
    {
        #region Constructors and Destructors

        public KeypadEventArgs(int buttonIndex, bool keyDown)
        {
            this.buttonIndex = buttonIndex;
            this.keyDown = keyDown;
        }

        #endregion

        #region Public Properties

        public int ButtonIndex
        {
            get
            {
                return this.buttonIndex;
            }
        }

        public KEYPAD_BUTTON Key
        {
            get
            {
                return (KEYPAD_BUTTON)this.buttonIndex;
            }
        }

        public bool KeyDown
        {
            get
            {
                return this.keyDown;
            }
        }

        #endregion

        #region Fields

        private readonly int buttonIndex;

        private readonly bool keyDown;

        #endregion
    }
}
