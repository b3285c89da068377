/*
 * A layout item for groups that adds no state of its own. Clone builds a new instance from the
 * identity values (Id, Version, ServerId, ViewIsOwned), then copies the remaining state through
 * UpdateObject.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.LiveView.Views.Data
{
    public class GroupLayoutItemDO : LayoutItemDO
    {
        public GroupLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        public GroupLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned)
            : base(viewFrameDO, viewIsOwned)
        {
        }

        public override object Clone()
        {
            var groupLayoutItemDO = new GroupLayoutItemDO(Id, Version, ServerId, ViewIsOwned);
            groupLayoutItemDO.UpdateObject(this);

            return groupLayoutItemDO;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other type. The copying itself is done by
        /// the base class.
        /// </summary>
        protected override bool UpdateObject(Common.DbDo dependencyObject)
        {
            var updatedDependencyObject = (GroupLayoutItemDO) dependencyObject;
            return base.UpdateObject(updatedDependencyObject);
        }
    }
}
