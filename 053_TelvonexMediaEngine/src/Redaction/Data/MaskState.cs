using System.Collections.Generic;

namespace Telvonex.MediaEngine.Redaction.Data
{
    /// <summary>
    /// A class to represent a mask's state for storage.
    /// </summary>
    public class MaskState
    {
        /// <summary>
        /// This mask's numeric Id.
        /// </summary>
        public int Id;

        /// <summary>
        /// This mask's masking effect.
        /// </summary>
        public MaskingEffect MaskingEffect;

        /// <summary>
        /// This boolean represents if this mask has an end point or not.
        /// True represents has an end time.
        /// </summary>
        public bool HasEndPoint;

        /// <summary>
        /// This mask's list of KeyFrameState.
        /// Each state represents the mask at one point in time.
        /// </summary>
        public List<KeyFrameState> KeyFrameStates = new List<KeyFrameState>();
    }
}
