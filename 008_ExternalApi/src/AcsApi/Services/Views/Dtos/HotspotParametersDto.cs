/*
 * Settings of a hotspot view. The nullable counts and countdowns stay null when unset, while the
 * four bool flags fall back to false, so an absent flag reads the same as one set to false.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class HotspotParametersDto
    {
        public string ViewId { get; set; }
        public List<string> Privileges { get; set; }
        public bool IsDynamicHotspot { get; set; }
        public int? MinimumCellCount { get; set; }
        public int? MaximumCellCount { get; set; }
        public int? CountdownRemoveView { get; set; }
        public int? CountdownVisibility { get; set; }
        public bool MuteIncomingAudio { get; set; }
        public bool AllowManualClickNavigation { get; set; }
        public bool AllowHotkeyNavigation { get; set; }

    }
}
