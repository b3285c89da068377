/*
 * Adds a settable, nullable server id to filter on to the navigation group plugin contract.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Tab.Navigation;

public interface IViewNavigationGroupPlugin : INavigationGroupPlugin
{
    ServerId? FilterOnServerId { get; set; }
}
