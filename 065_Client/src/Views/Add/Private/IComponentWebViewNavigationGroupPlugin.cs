using Telvonex.ClientCommunication.Servers;
using Client.Views.Tab.Navigation;

namespace Client.Views.Add.Private;

/// <summary>
/// Adds offline component pages, which are retrieved from the server. Important: filters out all OMS related ones.
/// </summary>
public interface IComponentWebViewNavigationGroupPlugin : INavigationGroupPlugin
{
    /// <summary>
    /// When set, only pages from that server are listed.
    /// </summary>
    ServerId? FilterOnServerId { get; set; }
}
