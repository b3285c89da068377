/*
 * Defines a servers configuration item that can be filtered and used as a help topic. It exposes
 * commands for switching between overview and management and for adding, removing or editing
 * servers, along with server lists, the primary server name, servers split by error state, and
 * segments.
 */
using System.Collections;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using Client.Configuration.Tab;

namespace Client.Configuration.Servers
{
    public interface IServersControlViewModel : IConfigurationItem, IFilterable, IHelpTopic
    {
        ICommand ManageServersCommand { get; }
        ICommand BackToOverviewCommand { get; }
        ICommand AddServerCommand { get; }
        ICommand RemoveServerCommand { get; }
        ICommand EditServerCommand { get; }

        bool IsManageServersShown { get; }

        IList Servers { get; }
        IList SelectedServers { get; }
        string PrimaryServerName { get; }
        CollectionView ServersWithErrors { get; }
        CollectionView ServersOk { get; }

        IList Segments { get; }
    }
}
