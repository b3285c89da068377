/*
 * Holds the X and Y axis ranges, each parsed from its own string by FloatRange.StringToRange when
 * constructed.
 */
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;

namespace Client.Configuration.Cameras.PtzSettings
{
    public class Space2DDescription
    {
        public Space2DDescription(string x, string y)
        {
            X = FloatRange.StringToRange(x);
            Y = FloatRange.StringToRange(y);
        }

        public FloatRange X { get; private set; }
        public FloatRange Y { get; private set; }
    }
}
