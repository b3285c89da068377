using System;

namespace Client.Common.Cameras.Data
{
	/// <summary>
	/// Contains lens parameters.
	/// </summary>
	public class LensParametersDO : ICloneable
	{
		/// <summary>
		/// Parameters are compared with this tolerance instead of exact equality, so 0.100001 and
		/// 0.100004 count as the same.
		/// </summary>
		private const double Epsilon = 0.00001;

		/// <summary>
		/// Initializes a new instance of the <see cref="LensParametersDO"/> class
		/// </summary>
		/// <param name="radialDistortionX">Radial distortion X</param>
		/// <param name="radialDistortionY">Radial distortion Y</param>
		/// <param name="radialDistortionZ">Radial distortion Z</param>
		/// <param name="opticalCenterX">Optical center X</param>
		/// <param name="opticalCenterY">Optical center Y</param>
		public LensParametersDO(double radialDistortionX, double radialDistortionY, double radialDistortionZ, double opticalCenterX,
			double opticalCenterY)
		{
			RadialDistortionX = radialDistortionX;
			RadialDistortionY = radialDistortionY;
			RadialDistortionZ = radialDistortionZ;
			OpticalCenterX = opticalCenterX;
			OpticalCenterY = opticalCenterY;
		}

		#region ICloneable Members

		/// <summary>
		/// All fields are value types, so this copy shares nothing with the original.
		/// </summary>
		public object Clone()
		{
			return new LensParametersDO(RadialDistortionX, RadialDistortionY, RadialDistortionZ, OpticalCenterX, OpticalCenterY);
		}

		#endregion

		/// <summary>
		/// Compares two lens parameters.
		/// </summary>
		/// <param name="other">Other lens parameters</param>
		/// <returns>True if the lens parameters are equal otherwise false</returns>
		public bool SameAs(LensParametersDO other)
		{
			// A null instance never compares equal, even to another null.
			if (other == null)
			{
				return false;
			}

			// Every one of the five values must lie within Epsilon; one difference of 0.00001 or
			// more makes the parameters differ.
			return Math.Abs(RadialDistortionX - other.RadialDistortionX) < Epsilon &&
						 Math.Abs(RadialDistortionY - other.RadialDistortionY) < Epsilon &&
						 Math.Abs(RadialDistortionZ - other.RadialDistortionZ) < Epsilon &&
						 Math.Abs(OpticalCenterX - other.OpticalCenterX) < Epsilon &&
						 Math.Abs(OpticalCenterY - other.OpticalCenterY) < Epsilon;
		}

		public double RadialDistortionX { get; private set; }
		public double RadialDistortionY { get; private set; }
		public double RadialDistortionZ { get; private set; }
		public double OpticalCenterX { get; private set; }
		public double OpticalCenterY { get; private set; }
	}
}
