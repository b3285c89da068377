using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    /// <summary>
    /// A view frame of one server (ServerId, Id, Version) with the current user's rights on it.
    /// </summary>
    [KnownType(typeof(CameraViewFrameDto))]
    [KnownType(typeof(DeviceViewFrameDto))]
    [KnownType(typeof(LabelViewFrameDto))]
    [KnownType(typeof(WebpageViewFrameDto))]
    [KnownType(typeof(FolderViewFrameDto))]
    [KnownType(typeof(GridViewFrameDto))]
    [KnownType(typeof(HotspotViewFrameDto))]
    [KnownType(typeof(SequenceViewFrameDto))]
    [KnownType(typeof(MapViewFrameDto))]
    [DebuggerDisplay("[{Name}, {Id}]")]
    [DataContract]
    public abstract class ViewFrameDto : DBDto
    {
        protected ViewFrameDto(Guid serverId, int? id, int? version, string name)
            : base(serverId, id, version)
        {
            Name = name;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool HasEditAccess { get; set; }

        [DataMember]
        public bool HasMoveAccess { get; set; }

        [DataMember]
        public bool HasRemoveAccess { get; set; }
    }
}
