using System;
using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Services.Views.Layout
{
    [DataContract]
    public class GridLayoutItemDto : LayoutItemDto
    {
        public GridLayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, int row, int column, int width, int height, string digitalPresetName, QualityLevel qualityLevel, ViewType viewType)
            : base(serverId, id, version, viewServerId, viewId, index, qualityLevel, viewType)
        {
            Row = row;
            Column = column;
            Width = width;
            Height = height;
            DigitalPresetName = digitalPresetName;
        }

        [DataMember]
        public int Row { get; set; }

        [DataMember]
        public int Column { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public string DigitalPresetName { get; set; }
    }
}
