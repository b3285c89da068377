/*
 * Redaction settings as JSON: a background masking effect plus the boxes to mask. The constructor
 * creates the box list empty, so it is never null.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace AcsCore.FrameProcessing
{
  [JsonObject]
  public class VideoRedactionConfiguration
  {
    public VideoRedactionConfiguration()
    {
      BoundingBoxStates = new Collection<BoundingBoxState>();
    }

    [JsonProperty]
    public int BackgroundMaskingEffect { get; set; }

    [JsonProperty]
    public Collection<BoundingBoxState> BoundingBoxStates { get; set; }
  }
}
