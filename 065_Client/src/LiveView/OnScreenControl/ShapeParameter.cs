/*
 * Adds a list of System.Drawing points to ParameterBase.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Client.LiveView.OnScreenControl
{
    public class ShapeParameter : ParameterBase
    {
        public IList<Point> Coordinates { get; set; }
    }
}
