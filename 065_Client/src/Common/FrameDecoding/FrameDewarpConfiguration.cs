/*
 * Immutable set of inputs for dewarping one frame: the PTZ view state, the tilt orientation, a
 * lens profile held as a 3D vector, and the output size. The constructor stores each value as
 * given, without checks.
 */
namespace Client.Common.FrameDecoding
{
    using Telvonex.MediaEngine.Dewarp.Data;

    using System.Windows;
    using System.Windows.Media.Media3D;

    public class FrameDewarpConfiguration
    {
        public FrameDewarpConfiguration(DewarpPtzState ptzState, TiltOrientation tiltOrientation, Vector3D lensProfile, Size destinationSize)
        {
            PtzState = ptzState;
            TiltOrientation = tiltOrientation;
            LensProfile = lensProfile;
            DestinationSize = destinationSize;
        }

        public DewarpPtzState PtzState { get; }

        public TiltOrientation TiltOrientation { get; }

        public Vector3D LensProfile { get; }

        public Size DestinationSize { get; }
    }
}
