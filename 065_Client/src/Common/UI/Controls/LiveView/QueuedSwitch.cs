/*
 * Holds a stream controller together with an integer index, with no logic.
 */
using Telvonex.MediaEngine.Streaming;

namespace Client.Common.UI.Controls.LiveView
{
    internal class QueuedSwitch
    {
        public IStreamController StreamController { get; set; }
        public int Index { get; set; }
    }
}
