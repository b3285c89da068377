/*
 * A LayoutItem whose clone keeps only Id, Version and ServerId. CreateInstanceForClone builds a
 * new RootLayoutItem from those three values, and DeepCopy copies nothing more.
 */
namespace Client.Views.Navigation.Private
{
  using Client.Views.Data;

  using Telvonex.ClientCommunication.Servers;

  public class RootLayoutItem : LayoutItem
  {
    public RootLayoutItem(ServerId serverId, ViewFrame viewFrame) : base(serverId, viewFrame)
    {
    }

    public RootLayoutItem(ViewFrame viewFrame) : base(viewFrame)
    {
    }

    public RootLayoutItem(int? id, int? version, ServerId serverId) : base(id, version, serverId)
    {
    }

    public override LayoutItem CreateInstanceForClone()
    {
      return new RootLayoutItem(this.Id, this.Version, this.ServerId);
    }

    public override void DeepCopy(LayoutItem clone)
    {
    }
  }
}
