/*
 * Holds one selected layout item per server, read and written by ServerId.
 */
namespace Client.Application.ViewNavigation.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Client.LiveView.Views.Data;

    public interface IViewSelectionService
    {
        LayoutItemDO GetLayoutItem(ServerId serverId);

        void SetLayoutItem(ServerId serverId, LayoutItemDO layoutItem);
    }
}
