/*
 * Redaction state with a background effect and boxes. Each instance gets a new Guid, starts marked
 * as updated, and has no boxes.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.MediaEngine.Redaction.Data
{
    public class RedactionState
    {
        public MaskingEffect BackgroundMaskingEffect;
        public Guid Guid = Guid.NewGuid();
        public bool IsUpdatedSinceLastRead = true;
        public List<BoundingBoxState> BoundingBoxStates = new List<BoundingBoxState>();
    }
}
