/*
 * Holds one of two PTZ states, digital or dewarp, chosen by which constructor was used; the other
 * property stays null.
 */
namespace Telvonex.MediaEngine.Streaming.Data
{
    using Telvonex.MediaEngine.Dewarp.Data;

    public class PtzState
    {
        public PtzState(DigitalPtzState digitalPtzState)
        {
            this.DigitalPtzState = digitalPtzState;
        }

        public PtzState(DewarpPtzState dewarpPtzState)
        {
            this.DewarpPtzState = dewarpPtzState;
        }

        public DigitalPtzState DigitalPtzState { get; private set; }

        public DewarpPtzState DewarpPtzState { get; private set; }

        public override string ToString()
        {
            // Prefers the digital state, then the dewarp state, and reports an invalid state when
            // both are null.
            return this.DigitalPtzState?.ToString() ?? this.DewarpPtzState?.ToString() ?? "Invalid PTZ state";
        }
    }
}
