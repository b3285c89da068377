/*
 * Holds a button's x and y position as floats that cannot change after construction; Clone returns
 * a new instance with the same id and coordinates.
 */
using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonMapPosition : ICloneable
    {
        public ButtonMapPosition(int buttonId, float x, float y)
        {
            ButtonId = buttonId;
            PosX = x;
            PosY = y;
        }

        public int ButtonId { get; private set; }

        public float PosX { get; private set; }

        public float PosY { get; private set; }

        public object Clone()
        {
            return new ButtonMapPosition(this.ButtonId, this.PosX, this.PosY);
        }
    }
}
