using Client.Configuration.Tab;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Workspace
{
    /// <summary>
    /// A page of the configuration workspace's menu: its title, group, icon and place in the menu,
    /// and whether the signed-in user may open it.
    /// </summary>
    public interface IConfigurationItem
    {
        string HelpIdentifier { get; }

        string Title { get; }

        string ToolTip { get; }

        string Group { get; }

        string IconTemplate { get; }

        ConfigureItemSortOrder Order { get; }

        bool IsBeta { get; }

        bool HasAccess(TotalUserPermissionsDto permissions);
    }
}
