using System;
using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Services.Views.Layout
{
    [DataContract]
    public class SequenceLayoutItemDto : LayoutItemDto
    {
        public SequenceLayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, int dwellTime, string presetName, string presetToken, QualityLevel qualityLevel, ViewType viewType)
            : base(serverId, id, version, viewServerId, viewId, index, qualityLevel, viewType)
        {
            DwellTime = dwellTime;
            PresetName = presetName;
            PresetToken = presetToken;
        }

        [DataMember]
        public int DwellTime { get; set; }

        [DataMember]
        public string PresetName { get; set; }

        [DataMember]
        public string PresetToken { get; set; }
    }
}
