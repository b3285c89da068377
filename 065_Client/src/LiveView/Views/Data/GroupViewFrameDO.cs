/*
 * A group view frame with no state of its own. Clone builds a new instance from Id, Version and
 * ServerId, then copies the inherited state with UpdateObject.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.LiveView.Views.Data
{
    public class GroupViewFrameDO : FolderViewFrameDO
    {
        public GroupViewFrameDO()
        {
        }

        public GroupViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public override object Clone()
        {
            var groupViewFrameDO = new GroupViewFrameDO(Id, Version, ServerId);
            groupViewFrameDO.UpdateObject(this);

            return groupViewFrameDO;
        }
    }
}
