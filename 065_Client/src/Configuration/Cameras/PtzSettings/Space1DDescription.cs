/*
 * Holds one axis range, parsed from its text by FloatRange.StringToRange when constructed.
 */
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;

namespace Client.Configuration.Cameras.PtzSettings
{
    public class Space1DDescription
    {
        public Space1DDescription(string x)
        {
            X = FloatRange.StringToRange(x);
        }

        public FloatRange X { get; private set; }
    }
}
