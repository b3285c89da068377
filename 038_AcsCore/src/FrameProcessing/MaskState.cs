/*
 * Carries one mask's JSON-serializable state: an id, a masking effect number, an end-point flag
 * and an ordered collection of key-frame states.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace AcsCore.FrameProcessing
{
    //JSON object class with parameters compatible with MaskCollection
    [JsonObject]
    public class MaskState
    {
        public MaskState()
        {
            // Starts empty so that KeyFrameStates is not null right after construction.
            this.KeyFrameStates = new Collection<KeyFrameState>();
        }
        [JsonProperty]
        public int Id { get; set; }
        [JsonProperty]
        public int MaskingEffect { get; set; }
        [JsonProperty]
        public bool HasEndPoint { get; set; }
        [JsonProperty]
        public Collection<KeyFrameState> KeyFrameStates { get; set; }
    }
}
