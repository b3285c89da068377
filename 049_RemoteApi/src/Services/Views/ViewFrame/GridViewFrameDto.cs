using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Services.Views.Layout;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class GridViewFrameDto : ViewFrameDto, IContainerViewFrameDto
    {
        public GridViewFrameDto(Guid serverId, int? id, int? version, string name, int columns, int rows, IReadOnlyList<GridLayoutItemDto> layoutItems)
            : base(serverId, id, version, name)
        {
            Columns = columns;
            Rows = rows;
            LayoutItems = layoutItems;
        }

        [DataMember]
        public int Columns { get; set; }

        [DataMember]
        public int Rows { get; set; }

        [DataMember]
        public IReadOnlyList<GridLayoutItemDto> LayoutItems { get; set; }

        IReadOnlyList<LayoutItemDto> IContainerViewFrameDto.LayoutItems => LayoutItems;
    }
}
