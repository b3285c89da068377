/*
 * Layout item with no state of its own. Cloning creates a fresh instance with the same Id, Version
 * and ServerId, and DeepCopy adds nothing.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Data
{
    public class HotspotLayoutItem : LayoutItem
    {
        public HotspotLayoutItem(int? id, int? version, ServerId serverId) : base(id, version, serverId) { }
        public HotspotLayoutItem(ViewFrame viewFrame) : base(viewFrame) { }
        public override LayoutItem CreateInstanceForClone() => new HotspotLayoutItem(Id, Version, ServerId);
        public override void DeepCopy(LayoutItem clone) { }
    }
}
