/*
 * Immutable value holding whether dewarping is supported and three lens distortion values, which
 * it exposes as a bracketed list of those values each divided by a fixed image height.
 */
using System.Globalization;

namespace Client.Recordings.Export
{
	public struct DewarpAttributes
	{
		public DewarpAttributes(bool supportsDewarp, double distortionX, double distortionY, double distortionZ)
		{
			SupportsDewarp = supportsDewarp;
			this.distortionX = distortionX;
			this.distortionY = distortionY;
			this.distortionZ = distortionZ;
		}

		public bool SupportsDewarp { get; }

		public string NormalizedLensParameters
		{
			get
			{
				// NormalizedDistortion =(DistortionX,Y,Z)/Image Height
				double normalizedDistX = distortionX / ImageHeight;
				double normalizedDistY = distortionY / ImageHeight;
				double normalizedDistZ = distortionZ / ImageHeight;

				// Invariant culture keeps the decimal point a dot whatever the user's locale. For
				// example, 972 on X gives 0.5 as the first entry.
				return string.Format(CultureInfo.InvariantCulture,
					"[{0},{1},{2}]", normalizedDistX, normalizedDistY, normalizedDistZ);
			}
		}

		public enum AmcTiltOrientation
		{
			Undefined = 0,  //Default value
			Wall = 1,
			Ceiling = 2,
			Desk = 3
		}

		private const int ImageHeight = 1944;   //Pixels

		private readonly double distortionX;
		private readonly double distortionY;
		private readonly double distortionZ;
	}
}
