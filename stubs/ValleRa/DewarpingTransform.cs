// Stands in for ValleRa's native dewarping transform: keeps the values set, renders nothing.
namespace ValleRa
{
    /// <summary>
    /// A transform that holds the position and settings it is given, as the filter reports them
    /// back; no frames pass through it.
    /// </summary>
    public class DewarpingTransform : IDewarpingTransform
    {
        public double Pan { get; private set; }

        public double Tilt { get; private set; }

        public double FieldOfView { get; private set; } = 90;

        public bool Bypass { get; set; }

        public double OutputFrameRate { get; set; }

        public double[] LensProfile { get; set; }

        public int TiltOrientation { get; set; }

        public double EffectLevel { get; set; }

        public void SetPTZPosition(double pan, double tilt, double fieldOfView, bool animate)
        {
            this.Pan = pan;
            this.Tilt = tilt;
            this.FieldOfView = fieldOfView;
        }
    }
}
