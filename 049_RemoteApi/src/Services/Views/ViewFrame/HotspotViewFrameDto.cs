using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Services.Views.Layout;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class HotspotViewFrameDto : ViewFrameDto, IContainerViewFrameDto
    {
        public HotspotViewFrameDto(Guid serverId, int? id, int? version, string name, IReadOnlyList<HotspotLayoutItemDto> layoutItems, bool isDynamicHotspot, int? minimumCellCount, int? maximumCellCount, int? countdownRemoveView, int? countdownVisibility, bool muteIncomingAudio, bool allowManualClickNavigation, bool allowHotkeyNavigation)
            : base(serverId, id, version, name)
        {
            LayoutItems = layoutItems;
            IsDynamicHotspot = isDynamicHotspot;
            MinimumCellCount = minimumCellCount;
            MaximumCellCount = maximumCellCount;
            CountdownRemoveView = countdownRemoveView;
            CountdownVisibility = countdownVisibility;
            MuteIncomingAudio = muteIncomingAudio;
            AllowManualClickNavigation = allowManualClickNavigation;
            AllowHotkeyNavigation = allowHotkeyNavigation;
        }

        /// <summary>
        /// A dynamic hotspot fills its cells with the views that rules trigger.
        /// </summary>
        [DataMember]
        public bool IsDynamicHotspot { get; set; }

        [DataMember]
        public int? MinimumCellCount { get; set; }

        [DataMember]
        public int? MaximumCellCount { get; set; }

        [DataMember]
        public int? CountdownRemoveView { get; set; }

        [DataMember]
        public int? CountdownVisibility { get; set; }

        [DataMember]
        public bool MuteIncomingAudio { get; set; }

        [DataMember]
        public bool AllowManualClickNavigation { get; set; }

        [DataMember]
        public bool AllowHotkeyNavigation { get; set; }

        [DataMember]
        public IReadOnlyList<HotspotLayoutItemDto> LayoutItems { get; set; }

        IReadOnlyList<LayoutItemDto> IContainerViewFrameDto.LayoutItems => LayoutItems;
    }
}
