/*
 * One redaction box as JSON: its masking effect, its end-point flag and its timed key frames. The
 * key frame list is created empty, so a new instance never holds null.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace AcsCore.FrameProcessing
{
  [JsonObject]
  public class BoundingBoxState
  {
    public BoundingBoxState()
    {
      KeyFrameStates = new Collection<KeyFrameState>();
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
