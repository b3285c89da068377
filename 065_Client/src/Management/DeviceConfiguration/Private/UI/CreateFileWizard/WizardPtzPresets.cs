/*
 * Holds a wizard's PTZ preset choice: whether the device supports presets, whether the option is
 * checked, and the available and selected preset DTOs.
 */
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.PtzPresets;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard
{
    /// <summary>
    /// Wizard specific class to keep ptz presets information temporarily.
    /// </summary>
    internal class WizardPtzPresets
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them or enumerate them
        /// before assigning new ones.
        /// </summary>
        public WizardPtzPresets()
        {
            Available = new List<PtzPresetConfigurationDto>();
            Selected = new List<PtzPresetConfigurationDto>();
        }

        public bool IsChecked { get; set; }

        public bool HasPtzPresetSupport { get; set; }

        public IList<PtzPresetConfigurationDto> Available { get; set; }

        public IList<PtzPresetConfigurationDto> Selected { get; set; }
    }
}
