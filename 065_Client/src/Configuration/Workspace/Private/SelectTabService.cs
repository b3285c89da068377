/*
 * Switches to the configuration workspace and returns every servers configuration item to its
 * overview. After selecting the workspace by identifier, it scans all workspaces that are
 * configuration control view models. In each one it makes each servers item the current item, then
 * executes that item's back-to-overview command. The workspace is selected first; the item changes
 * follow in order.
 */
namespace Client.Configuration.Workspace.Private
{
    using System.Linq;

    using Client.Application.Workspace;
    using Client.Configuration.Servers;

    internal class SelectTabService : ISelectTabService
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspaceService workspaceService;

        public SelectTabService(ISelectedWorkspaceService selectedWorkspaceService, IWorkspaceService workspaceService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.workspaceService = workspaceService;
        }

        public void SelectServersTab()
        {
            this.selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.Configuration);

            var configurationWorkspaces =
                this.workspaceService.Workspaces.OfType<IConfigurationControlViewModel>().ToList();
            foreach (var configurationWorkspace in configurationWorkspaces)
            {
                var configurationItems = configurationWorkspace.ConfigurationItems.OfType<IServersControlViewModel>();
                foreach (var configurationItem in configurationItems)
                {
                    // The servers view model must also implement IConfigurationItem, or this cast
                    // throws. With several servers items in one workspace, the last one stays
                    // current.
                    configurationWorkspace.CurrentConfigurationItem = (IConfigurationItem)configurationItem;
                    configurationItem.BackToOverviewCommand.Execute(null);
                }
            }
        }
    }
}
