using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Services.Views.Layout;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class MapViewFrameDto : ViewFrameDto, IContainerViewFrameDto
    {
        public MapViewFrameDto(Guid serverId, int? id, int? version, string name, string fileName, byte[] checksum, IReadOnlyList<MapLayoutItemDto> layoutItems)
            : base(serverId, id, version, name)
        {
            FileName = fileName;
            Checksum = checksum;
            LayoutItems = layoutItems;
        }

        /// <summary>
        /// The map image's file name and checksum; null for a map without an image.
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public byte[] Checksum { get; set; }

        /// <summary>
        /// A new map image to store with the frame (uploaded before the frame is saved).
        /// </summary>
        [DataMember]
        public WindowsClientApi.Video.LiveViewLayout.MapImageConfigurationDto MapImageConfiguration { get; set; }

        [DataMember]
        public IReadOnlyList<MapLayoutItemDto> LayoutItems { get; set; }

        IReadOnlyList<LayoutItemDto> IContainerViewFrameDto.LayoutItems => LayoutItems;
    }
}
