/*
 * Dewarps a raw image of 4 bytes per pixel on the CPU by inverse mapping: for each output pixel it
 * computes the source pixel behind it and copies those four bytes, or copies BlackPixel when that
 * point falls outside the image. The mapping turns the pixel's offset from the center into a view
 * angle and an azimuth, rotates that direction by the tilt and pan in DewarpData, and projects it
 * back through the lens polynomial. The work runs in a background task, with the rows split across
 * Parallel.For.
 */
namespace Telvonex.Dewarp
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Service that perform a software dewarp for a static image
    /// </summary>
    internal static class SoftwareDewarpService
    {
        #region Fields

        private const int Bpp = 4;

        /// <summary>
        /// Copied for each output pixel whose source point lies outside the image.
        /// </summary>
        private static readonly byte[] BlackPixel = { 0, 0, 0, 1 };

        #endregion

        #region Public methods

        public static Task<byte[]> DewarpImageInSoftwareAsync(byte[] bitmapToDewarp, int pixelWidth, int pixelHeight, DewarpData dewarpData)
        {
            Parameter.RequiresNotNull(dewarpData);
            // Only dewarpData is checked; the byte array is read as rows of pixelWidth pixels with
            // no padding.
            return TaskEx.Run(() =>
                {
                    Log.Info("Start dewarp an image in software");
                    // A new output buffer with the same dimensions; for example, 640 x 480 gives
                    // 1,228,800 bytes.
                    byte[] dewarpedBitmap = new byte[pixelHeight * pixelWidth * Bpp];
                    // Each iteration writes only its own row of the output buffer, so rows need no
                    // locking.
                    Parallel.For(
                        0, 
                        pixelHeight, 
                        y =>
                            {
                                for (int x = 0; x < pixelWidth; x++)
                                {
                                    Point? dewarpedPixel = GetDewarpedPoint(x, y, dewarpData);
                                    int pixelFromPosition = ((pixelWidth * y) + x) * Bpp;
                                    if (dewarpedPixel.HasValue)
                                    {
                                        // The source index uses the same row length; for example,
                                        // source point (10, 2) in a 100-pixel-wide image gives (2
                                        // * 100 + 10) * 4 = 840.
                                        int pixelToPosition = ((int)(dewarpedPixel.Value.Y * pixelWidth) + (int)dewarpedPixel.Value.X) * Bpp;
                                        System.Buffer.BlockCopy(bitmapToDewarp, pixelToPosition, dewarpedBitmap, pixelFromPosition, Bpp);
                                    }
                                    else
                                    {
                                        System.Buffer.BlockCopy(BlackPixel, 0, dewarpedBitmap, pixelFromPosition, Bpp);
                                    }
                                }
                            });

                    Log.Info("Finished dewarping image in software");
                    return dewarpedBitmap;
                });
        }

        #endregion

        #region Other

        private static Point? GetDewarpedPoint(int x, int y, DewarpData dewarpData)
        {
            Point separationFromCenter = new Point(x - (dewarpData.ImageSize.Width * 0.5), y - (dewarpData.ImageSize.Height * 0.5));
            // For example, in a 1000 x 1000 image with TangentOfFieldOfView 1, pixel (1000, 500)
            // lies 500 from the center, so theta = atan(500 / 500 * 1) = pi/4.
            double theta = CalculateTheta(separationFromCenter, dewarpData);
            // The azimuth of the pixel around the center, measured with X mirrored and shifted by
            // LambdaOffset.
            double lambda = dewarpData.LambdaOffset - Math.Atan2(separationFromCenter.Y, -separationFromCenter.X);
            Point rotation = CalculateRotation(theta, lambda, dewarpData);
            theta = rotation.X;
            lambda = rotation.Y;

            // The source radius for view angle theta comes from a cubic in theta with coefficients
            // LensProfile X, Y and Z and no constant term, so theta 0 maps to ImageCenter.
            double r = GetLensRadiusProfile(theta, dewarpData);

            // The cast truncates toward zero, so a coordinate such as -0.5 becomes 0 and passes
            // the bounds check below.
            int inputXpix = (int)(dewarpData.ImageCenter.X + (r * Math.Cos(lambda)));
            int inputYpix = (int)(dewarpData.ImageCenter.Y + (r * Math.Sin(lambda)));

            if (inputXpix >= dewarpData.ImageSize.Width || inputYpix >= dewarpData.ImageSize.Height || inputXpix < 0 || inputYpix < 0)
            {
                return null;
            }

            return new Point(inputXpix, inputYpix);
        }

        private static double CalculateTheta(Point sep, DewarpData dewarpData)
        {
            Point separationSquared = new Point(sep.X * sep.X, sep.Y * sep.Y);
            return Math.Atan((Math.Sqrt(separationSquared.X + separationSquared.Y) / (dewarpData.ImageSize.Height * 0.5)) * dewarpData.TangentOfFieldOfView);
        }

        private static double GetLensRadiusProfile(double theta, DewarpData dewarpData)
        {
            double thetaSquared = theta * theta;
            double thetaCubed = thetaSquared * theta;

            return (dewarpData.LensProfile.X * thetaCubed) + (dewarpData.LensProfile.Y * thetaSquared) + (dewarpData.LensProfile.Z * theta);
        }

        private static Point CalculateRotation(double theta, double lambda, DewarpData dewarpData)
        {
            // Converts the direction to a unit vector, rotates it about the x axis by
            // RotationData.X and then about the y axis by RotationData.Y, skipping zero angles,
            // and converts it back to angles with RotationData.Z added to the azimuth.
            double x1 = Math.Sin(theta) * Math.Cos(lambda), y1 = Math.Sin(theta) * Math.Sin(lambda), z1 = Math.Cos(theta);

            if (dewarpData.RotationData.X != 0)
            {
                double y2 = (y1 * Math.Cos(dewarpData.RotationData.X)) + (z1 * Math.Sin(dewarpData.RotationData.X));
                double z2 = (z1 * Math.Cos(dewarpData.RotationData.X)) - (y1 * Math.Sin(dewarpData.RotationData.X));
                y1 = y2;
                z1 = z2;
            }

            if (dewarpData.RotationData.Y != 0)
            {
                double x2 = (x1 * Math.Cos(dewarpData.RotationData.Y)) + (z1 * Math.Sin(dewarpData.RotationData.Y));
                double z2 = (z1 * Math.Cos(dewarpData.RotationData.Y)) - (x1 * Math.Sin(dewarpData.RotationData.Y));
                x1 = x2;
                z1 = z2;
            }

            return new Point(Math.Acos(z1), Math.Atan2(y1, x1) + dewarpData.RotationData.Z);
        }

        #endregion
    }
}
