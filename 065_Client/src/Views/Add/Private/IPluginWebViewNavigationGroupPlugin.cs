/*
 * Navigation group plugin contract adding a settable, nullable server ID to filter on.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Views.Tab.Navigation;

namespace Client.Views.Add.Private
{
    public interface IPluginWebViewNavigationGroupPlugin : INavigationGroupPlugin
    {
        ServerId? FilterOnServerId { get; set; }
    }
}
