/*
 * Holds one dewarped view: pan and tilt in degrees, field of view in radians, the display size,
 * and the values derived from them. The constructor turns pan and tilt into rotation angles for
 * the mount orientation, picks LambdaOffset and rescales the lens profile from native height to
 * display height. GetScaledDewarpData then retargets a copy to another pixel size.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Telvonex.Dewarp
{
    public class DewarpData
    {
        private const int TotalAngle = 180;

        public DewarpData(Size imageSize, double pan, double tilt, double fieldOfView,
            TiltOrientation tiltOrientation, int nativeImageHeight, Vector3D lensProfile)
        {
            // The field of view is in radians, since Math.Tan expects radians.
            TangentOfFieldOfView = Math.Tan(fieldOfView);
            FieldOfView = fieldOfView;
            LambdaOffset = GetLambdaOffset(tiltOrientation);
            RotationData = GetRotationData(pan, tilt, tiltOrientation);
            ImageSize = imageSize;
            
            Pan = pan;
            Tilt = tilt;

            ImageCenter = new Point(imageSize.Width/2, imageSize.Height/2);
            
            // Display height over native height, computed in floating point because Height is a
            // double; for example, 972 over 1944 halves every lens component.
            double ratio = imageSize.Height/nativeImageHeight;
            LensProfile = new Vector3D(lensProfile.X * ratio, lensProfile.Y * ratio, lensProfile.Z * ratio);
        }

        public Size ImageSize { get; private set; }

        public double Pan { get; private set; }
        public double Tilt { get; private set; }

        public Vector3D RotationData { get; private set; }

        public Point ImageCenter { get; private set; }

        public double LambdaOffset { get; private set; }

        public double FieldOfView { get; private set; }
        public double TangentOfFieldOfView { get; private set; }

        public Vector3D LensProfile { get; private set; }

        public DewarpData GetScaledDewarpData(double factor)
        {
            // MemberwiseClone copies every field, and each one is a struct or a double, so the
            // copy shares nothing mutable; only size, centre and lens profile change, and the
            // angles and field of view stay the same.
            var scaledData = (DewarpData)MemberwiseClone(); 
            scaledData.ImageSize = new Size(ImageSize.Width * factor, ImageSize.Height * factor);
            scaledData.ImageCenter = new Point(scaledData.ImageSize.Width/2, scaledData.ImageSize.Height/2); 
            scaledData.LensProfile = LensProfile*factor;
            return scaledData;
        }
        
        private static double DegToRad(double degree)
        {
            // Degrees to radians through π/180; for example, 90 gives π/2.
            return (Math.PI*degree)/TotalAngle;
        }

        private static Vector3D GetRotationData(double pan, double tilt, TiltOrientation tiltOrientation)
        {
            switch (tiltOrientation)
            {
                case TiltOrientation.Ceiling:
                    {
                        const int ceilingAngle = 90;
                        // Example: pan 0 and tilt 0 on Ceiling give (0, -π/2, π/2).
                        return new Vector3D(0, DegToRad(-(tilt + ceilingAngle)), DegToRad(pan + ceilingAngle));
                    }
                case TiltOrientation.Desk:
                    {
                        const int deskAngle = -90;
                        // Desk flips the sign of pan and uses -90: pan 0 and tilt 0 give (0, π/2,
                        // -π/2).
                        return new Vector3D(0, DegToRad(-(tilt + deskAngle)), DegToRad(-pan + deskAngle));
                    }
                default:
                    // Wall and any other value put tilt and pan on the first two axes: tilt 10 and
                    // pan 20 give (-π/18, π/9, 0).
                    return new Vector3D(DegToRad(-tilt), DegToRad(pan), 0);
            }
        }

        private static double GetLambdaOffset(TiltOrientation tiltOrientation)
        {
            // π for Wall, π/2 for every other orientation.
            return tiltOrientation == TiltOrientation.Wall ? Math.PI : Math.PI/2;
        }
    }
}
