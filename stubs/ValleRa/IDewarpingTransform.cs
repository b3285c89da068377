// Stands in for ValleRa's native dewarping transform (a COM interface of the DirectShow dewarp filter).
namespace ValleRa
{
    /// <summary>
    /// The dewarp filter's view: pan/tilt/field of view in degrees, lens profile, mounting
    /// (1 wall, 2 ceiling, 3 desk), effect level 0..1, bypass and output frame rate.
    /// </summary>
    public interface IDewarpingTransform
    {
        double Pan { get; }

        double Tilt { get; }

        double FieldOfView { get; }

        bool Bypass { get; set; }

        double OutputFrameRate { get; set; }

        double[] LensProfile { get; set; }

        int TiltOrientation { get; set; }

        double EffectLevel { get; set; }

        void SetPTZPosition(double pan, double tilt, double fieldOfView, bool animate);
    }
}
