/*
 * Converts an angle in degrees and a radius into an x/y offset from the centre, for placing points
 * on a circle.
 */
#region Using Directives

using System;
using System.Windows;

#endregion

namespace Client.Configuration.Servers.Private.CalleRel.Util
{
  public static class Utils
  {
    public static Point ComputeCartesianCoordinate(double angle, double radius)
    {
      // The constant is pi/180. Subtracting 90 moves zero degrees from the positive x axis to
      // straight up, so angle 90 maps to (radius, 0).
      double angleInRadians = 0.017453292519943295d*(angle - 90d);
      double x = radius*Math.Cos(angleInRadians);
      double y = radius*Math.Sin(angleInRadians);

      return new Point(x, y);
    }
  }
}
