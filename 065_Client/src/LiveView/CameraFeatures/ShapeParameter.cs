/*
 * Holds a shape parameter's points; ParameterType says which shape it is.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Client.LiveView.CameraFeatures
{
  public class ShapeParameter : ParameterBase
  {
    public IList<Point> Coordinates { get; set; }
  }
}
