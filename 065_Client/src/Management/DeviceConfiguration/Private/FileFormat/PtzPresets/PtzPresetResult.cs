/*
 * Pairs parsed PTZ presets with a flag that tells whether the source XML had a preset list
 * section, so an empty list can still mean apply.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets
{
    internal class PtzPresetResult
    {
        public PtzPresetResult(bool applyPtzPresets, IList<PtzPreset> ptzPresets)
        {
            ApplyPtzPresets = applyPtzPresets;
            PtzPresets = ptzPresets;
        }

        public bool ApplyPtzPresets { get; private set; }
        public IList<PtzPreset> PtzPresets { get; private set; }
    }
}
