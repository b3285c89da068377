/*
 * Layout item for groups that adds no data of its own beyond LayoutItem. Clone passes id, version,
 * server and the ownership flag through the constructor. It sets ForcedQuality directly, then
 * copies the remaining state through UpdateObject.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.LiveView.Views.Data;
using System;

namespace Client.LiveView.Views.Data
{
    public class GroupLayoutItem : LayoutItem
    {
        public GroupLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        public GroupLayoutItem(ViewFrame viewFrame, bool viewIsOwned)
            : base(viewFrame, viewIsOwned)
        {

        }

        public override object Clone()
        {
            var newLayoutItem = new GroupLayoutItem(Id, Version, ServerId, ViewIsOwned);

            // The derived class is responsible for copying everything.
            newLayoutItem.ForcedQuality = ForcedQuality;
            // Runs after ForcedQuality is set, so any value the base update copies for it takes
            // precedence.
            newLayoutItem.UpdateObject(this);
            
            return newLayoutItem;
        }

        protected override bool UpdateObject(DatabaseModel model)
        {
            // The cast throws InvalidCastException for any other model type.
            var layoutItem = (GroupLayoutItem)model;
            var changed = base.UpdateObject(layoutItem);

            // No need to copy anything here yet.

            return changed;
        }
    }
}
