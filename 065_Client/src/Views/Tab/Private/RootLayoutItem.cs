/*
 * A LayoutItem subclass with no data of its own: cloning creates another RootLayoutItem with the
 * same Id, Version and ServerId, and DeepCopy copies nothing more into the clone.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Views.Data;

namespace Client.Views.Tab.Private
{
    public class RootLayoutItem : LayoutItem
    {
        public RootLayoutItem(ServerId serverId, ViewFrame viewFrame)
            : base(serverId, viewFrame)
        {
        }

        public RootLayoutItem(ViewFrame viewFrame)
            : base(viewFrame)
        {
        }

        public RootLayoutItem(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public override LayoutItem CreateInstanceForClone()
        {
            return new RootLayoutItem(Id, Version, ServerId);
        }

        public override void DeepCopy(LayoutItem clone)
        {
        }
    }
}
