/*
 * A folder view frame with its own Clone, which copies id, version, name, layout items and
 * IsPrivate onto a new instance.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    [DataContract]
    public class GroupViewFrameDto : FolderViewFrameDto
    {
        public GroupViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {
        }

        public GroupViewFrameDto(string name) : base(name)
        {
        }

        private GroupViewFrameDto()
        {
        }

        public override object Clone()
        {
            // Id and Version must both have values. Reading .Value on an empty nullable throws
            // InvalidOperationException before any copy is made.
            GroupViewFrameDto target = new GroupViewFrameDto(new int?(base.Id.Value), new int?(base.Version.Value), base.Name);
            // Fills the new frame's items from this one. IsPrivate is copied afterwards.
            base.CopyLayoutItems(target);
            target.IsPrivate = base.IsPrivate;
            return target;
        }
    }
}
