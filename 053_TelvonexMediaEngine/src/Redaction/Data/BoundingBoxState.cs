/*
 * One redaction box: its id, masking effect, end-point flag and key frames. The key-frame list
 * starts empty.
 */
using System.Collections.Generic;

namespace Telvonex.MediaEngine.Redaction.Data
{
    public class BoundingBoxState
    {
        public int Id;
        public MaskingEffect MaskingEffect;
        public bool HasEndPoint;
        public List<KeyFrameState> KeyFrameStates = new List<KeyFrameState>();
    }
}
