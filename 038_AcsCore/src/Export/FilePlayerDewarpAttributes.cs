using System.Globalization;

namespace AcsCore.Export
{
  /// <summary>
  /// The lens distortion of a fisheye camera, written into exported containers so a file player
  /// can dewarp the video.
  /// </summary>
  public struct FilePlayerDewarpAttributes
  {
    public FilePlayerDewarpAttributes(double radialDistortionX, double radialDistortionY, double radialDistortionZ)
    {
      RadialDistortionX = radialDistortionX;
      RadialDistortionY = radialDistortionY;
      RadialDistortionZ = radialDistortionZ;
    }

    public double RadialDistortionX { get; }

    public double RadialDistortionY { get; }

    public double RadialDistortionZ { get; }

    /// <summary>
    /// The three distortion values as the player reads them: invariant culture, separated by ';'.
    /// </summary>
    public string NormalizedLensParameters =>
      string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", RadialDistortionX, RadialDistortionY, RadialDistortionZ);
  }
}
