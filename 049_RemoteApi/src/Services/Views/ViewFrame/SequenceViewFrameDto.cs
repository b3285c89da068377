using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Services.Views.Layout;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class SequenceViewFrameDto : ViewFrameDto, IContainerViewFrameDto
    {
        public SequenceViewFrameDto(Guid serverId, int? id, int? version, string name, IReadOnlyList<SequenceLayoutItemDto> layoutItems)
            : base(serverId, id, version, name)
        {
            LayoutItems = layoutItems;
        }

        [DataMember]
        public IReadOnlyList<SequenceLayoutItemDto> LayoutItems { get; set; }

        IReadOnlyList<LayoutItemDto> IContainerViewFrameDto.LayoutItems => LayoutItems;
    }
}
