namespace Telvonex.Dewarp.Private
{
    using System.Windows.Media.Media3D;

    using ValleRa;

    /// <summary>
    /// Drives the native dewarp transform: position (radians for the field of view), lens
    /// profile, mounting, effect level and output frame rate.
    /// </summary>
    internal interface IDewarpingService
    {
        double Pan { get; }

        double Tilt { get; }

        double FieldOfView { get; }

        bool IsInitialized { get; }

        bool IsDewarpEnabled { get; set; }

        double OutputFrameRate { get; set; }

        void Initialize(IDewarpingTransform newDewarpingTransform);

        void SetPTZPosition(double pan, double tilt, double fieldOfView);

        void SetLensProfile(Vector3D lensProfile, int nativeImageHeight);

        void SetTiltOrientation(TiltOrientation tiltOrientation);

        void SetEffectLevel(double level);

        void ResetZoom();
    }
}
