using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Services.Views.Layout;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class FolderViewFrameDto : ViewFrameDto, IContainerViewFrameDto
    {
        public FolderViewFrameDto(Guid serverId, int? id, int? version, string name, bool isRoot, IReadOnlyList<FolderLayoutItemDto> layoutItems)
            : base(serverId, id, version, name)
        {
            IsRoot = isRoot;
            LayoutItems = layoutItems;
        }

        /// <summary>
        /// Set on the server's root folder of views.
        /// </summary>
        [DataMember]
        public bool IsRoot { get; set; }

        [DataMember]
        public IReadOnlyList<FolderLayoutItemDto> LayoutItems { get; set; }

        IReadOnlyList<LayoutItemDto> IContainerViewFrameDto.LayoutItems => LayoutItems;
    }
}
