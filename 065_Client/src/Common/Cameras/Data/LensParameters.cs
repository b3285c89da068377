/*
 * Immutable set of three radial distortion coefficients and an optical center, with a copy method
 * and a tolerance-based comparison.
 */
using System;

namespace Client.Common.Cameras.Data
{
    public class LensParameters
        : ICloneable
    {
        /// <summary>
        /// Absolute tolerance applied to each value separately by SameAs.
        /// </summary>
        private const double Epsilon = 0.00001;

        public LensParameters(double radialDistortionX, double radialDistortionY, double radialDistortionZ, double opticalCenterX, double opticalCenterY)
        {
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
        }

        /// <summary>
        /// Private setters mean the values stay fixed once the constructor has run.
        /// </summary>
        public double RadialDistortionX { get; private set; }

        public double RadialDistortionY { get; private set; }

        public double RadialDistortionZ { get; private set; }

        public double OpticalCenterX { get; private set; }

        public double OpticalCenterY { get; private set; }

        #region ICloneable Members

        public object Clone()
        {
            return new LensParameters(
                this.RadialDistortionX,
                this.RadialDistortionY,
                this.RadialDistortionZ,
                this.OpticalCenterX,
                this.OpticalCenterY);
        }

        #endregion

        /// <summary>
        /// Null gives false. Each of the five values must differ by less than Epsilon: 0.100000
        /// against 0.100005 matches, while 0.1 against 0.10002 does not, and a difference of
        /// exactly Epsilon also fails.
        /// </summary>
        public bool SameAs(LensParameters other)
        {
            if (other == null)
            {
                return false;
            }

            return Math.Abs(this.RadialDistortionX - other.RadialDistortionX) < Epsilon &&
                   Math.Abs(this.RadialDistortionY - other.RadialDistortionY) < Epsilon &&
                   Math.Abs(this.RadialDistortionZ - other.RadialDistortionZ) < Epsilon &&
                   Math.Abs(this.OpticalCenterX - other.OpticalCenterX) < Epsilon &&
                   Math.Abs(this.OpticalCenterY - other.OpticalCenterY) < Epsilon;
        }
    }
}
