/*
 * One timestamped key frame of a redaction box, with mutable position and size.
 */
using System;

namespace Telvonex.MediaEngine.Redaction.Data
{
    public class KeyFrameState
    {
        public DateTime TimeStamp;
        public double PositionX;
        public double PositionY;
        public double SizeX;
        public double SizeY;
    }
}
