/*
 * Carries frame-processing settings: an integer background masking effect and a collection of mask
 * states.
 */
using System.Collections.ObjectModel;

using AcsCore.FrameProcessing;

namespace AcsCore.AsfExport
{
  public class FrameProcessingConfiguration
  {
    public FrameProcessingConfiguration()
    {
      // Starts empty so callers can add states without first assigning a collection.
      MaskStates = new Collection<MaskState>();
    }

    public int BackgroundMaskingEffect { get; set; }

    public Collection<MaskState> MaskStates { get; set; }
  }
}
