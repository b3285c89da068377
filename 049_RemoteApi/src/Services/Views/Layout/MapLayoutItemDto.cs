using System;
using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Services.Views.Layout
{
    [DataContract]
    public class MapLayoutItemDto : LayoutItemDto
    {
        public MapLayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, double posX, double posY, IconParametersDto iconParametersDto, LabelParametersDto labelParametersDto, QualityLevel qualityLevel, ViewType viewType)
            : base(serverId, id, version, viewServerId, viewId, index, qualityLevel, viewType)
        {
            PosX = posX;
            PosY = posY;
            IconParametersDto = iconParametersDto;
            LabelParametersDto = labelParametersDto;
        }

        /// <summary>
        /// An item without a forced quality; the caller sets ViewType with the frame it creates.
        /// </summary>
        public MapLayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, double posX, double posY, IconParametersDto iconParametersDto, LabelParametersDto labelParametersDto)
            : this(serverId, id, version, viewServerId, viewId, index, posX, posY, iconParametersDto, labelParametersDto, QualityLevel.Undefined, ViewType.None)
        {
        }

        [DataMember]
        public double PosX { get; set; }

        [DataMember]
        public double PosY { get; set; }

        /// <summary>
        /// Null when the item shows no icon settings of its own.
        /// </summary>
        [DataMember]
        public IconParametersDto IconParametersDto { get; set; }

        /// <summary>
        /// Null when the item is no label.
        /// </summary>
        [DataMember]
        public LabelParametersDto LabelParametersDto { get; set; }
    }
}
