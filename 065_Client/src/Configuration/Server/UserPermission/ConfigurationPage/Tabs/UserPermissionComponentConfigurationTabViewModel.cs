/*
 * Presents one tab of per-component permission toggles, keeping a separate list of view models for
 * the Operator and Viewer roles and showing only the list for the current role. LoadPrivileges
 * builds both lists from the server data grouped by component, shows the list for the given role
 * and fills it from the shared CompositePrivilegesDto. ApplyRolePrivileges then swaps lists on a
 * role change: it stashes the outgoing list with its edits, drops that role's entries from the
 * DTO's ComponentPrivileges and writes in those of the newly visible list. Blank separator view
 * models sit between component groups and are skipped whenever privileges are read or written.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Services.ComponentPermissions.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Common.UserHandling.Component;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs;

internal class UserPermissionComponentConfigurationTabViewModel : ViewModelBase, IUserPermissionTabItem
{
    /// <summary>
    /// Operator-role view models, separators included; null until LoadPrivileges builds it, which
    /// ApplyRolePrivileges checks first. It is replaced by a snapshot of the displayed collection
    /// when the Operator role is left.
    /// </summary>
    private IReadOnlyList<ConfigurationViewModelBase> operatorComponentPrivileges;
    /// <summary>
    /// Viewer-role counterpart of operatorComponentPrivileges, with the same lifecycle.
    /// </summary>
    private IReadOnlyList<ConfigurationViewModelBase> viewerComponentPrivileges;
    /// <summary>
    /// DTO passed in by LoadPrivileges; its ComponentPrivileges list is replaced as a whole
    /// whenever UI state is written back.
    /// </summary>
    private CompositePrivilegesDto identityPrivileges;
    /// <summary>
    /// Role whose list is displayed; LoadComponentPrivileges compares it with the requested role to
    /// decide whether the displayed list must be stashed.
    /// </summary>
    private RoleTypeDto currentRoleType;

    public UserPermissionComponentConfigurationTabViewModel(string title, int displayOrder, IReadOnlyList<ComponentPermissionDto> componentPermissionData)
    {
        Title = title;
        DisplayOrder = displayOrder;
        ComponentPermissionData = componentPermissionData;
        TelemetryName = title;
        // Lowercases the title and turns spaces into underscores, so "Access Control" gives
        // "component_permission_access_control".
        AutomationId = "component_permission_" + title.ToLowerInvariant().Replace(" ", "_", StringComparison.Ordinal);
        ComponentPermissionViewModels = new ConcurrentObservableCollection<ConfigurationViewModelBase>();
    }

    public string Title { get; }

    public string TelemetryName { get; }

    public string AutomationId { get; }

    public int DisplayOrder { get; private set; }

    /// <summary>
    /// Determine a tab should be hide depending on current role. If permission viewer tab is hide
    /// by viewer role, it could be visible by operator role for the same configuration page.
    /// </summary>
    public bool HasPermissionDataForCurrentRole =>
        (currentRoleType == RoleTypeDto.Viewer && viewerComponentPrivileges.Any()) ||
        (currentRoleType == RoleTypeDto.Operator && operatorComponentPrivileges.Any());

    public IConcurrentObservableCollection<ConfigurationViewModelBase> ComponentPermissionViewModels
    {
        // The getter casts the stored value to the concrete collection type that the constructor
        // assigns.
        get { return Get<ConcurrentObservableCollection<ConfigurationViewModelBase>>(); }
        private set { Set(value); }
    }

    internal IReadOnlyList<ComponentPermissionDto> ComponentPermissionData { get; private set; }

    /// <summary>
    /// Skips the blank separators inserted between component groups, which carry no permission.
    /// </summary>
    private IEnumerable<ConfigurationViewModelBase> ViewModels => ComponentPermissionViewModels.Where(viewModel => viewModel is not EmptyConfigurationViewModel);

    public void LoadPrivileges(CompositePrivilegesDto compositePrivilegesDto, RoleTypeDto role)
    {
        identityPrivileges = compositePrivilegesDto;
        // Setting the role before LoadComponentPrivileges makes the requested role equal the
        // current one there, so the freshly built list is shown without stashing the collection or
        // removing DTO entries.
        currentRoleType = role;
        BuildComponentPrivileges();
        LoadComponentPrivileges(role);
        // Only the models now displayed, those of role, receive stored values; the other role's
        // models keep the values set when they were built.
        LoadComponentPrivilegeValues();
    }

    public void ApplyRolePrivileges(RoleTypeDto role)
    {
        // Both lists exist only after LoadPrivileges has built them; before that a role change
        // does nothing.
        if (operatorComponentPrivileges is null || viewerComponentPrivileges is null)
        {
            return;
        }

        LoadComponentPrivileges(role);
        ShareUIStateWithCompositePrivilegeDto();
    }

    public void ClearPrivileges()
    {
        foreach (var viewModel in ViewModels)
        {
            viewModel.Permission.ResetSelectedValue();
        }
    }

    /// <summary>
    /// Copies only the display order and raw data; the displayed view models are not rebuilt until
    /// LoadPrivileges runs again.
    /// </summary>
    internal void UpdateViewModel(UserPermissionComponentConfigurationTabViewModel updatedViewModel)
    {
        DisplayOrder = updatedViewModel.DisplayOrder;
        ComponentPermissionData = updatedViewModel.ComponentPermissionData;
    }

    // Builds role-specific permissions from data received from server
    private void BuildComponentPrivileges()
    {
        // viewmodels are pre-processed into structured data with additional items for visual separation between groups of privileges.
        // if server ever returns permission options only for one of the roles, but not both, the UI will break
        var operatorModels = new List<ConfigurationViewModelBase>();
        var viewerModels = new List<ConfigurationViewModelBase>();

        // Grouping and sorting by ComponentId fixes group order, so entries for components "B",
        // "A", "B" give group A and then group B, with B's two entries merged.
        var componentPermissions = ComponentPermissionData
            .GroupBy(p => p.ComponentId)
            .OrderBy(p => p.Key)
            .ToArray();

        for (var index = 0; index < componentPermissions.Length; index++)
        {
            var permission = componentPermissions[index];
            // group ID identifies all component permissions belonging to a single component
            var groupId = permission.Key;

            var operatorComponentModels = ConvertToComponentPermissionViewModels(groupId, permission
                .SelectMany(p => p.OperatorPermissions));
            operatorModels.AddRange(operatorComponentModels);

            var viewerComponentModels = ConvertToComponentPermissionViewModels(groupId, permission
                .SelectMany(p => p.ViewerPermissions));
            viewerModels.AddRange(viewerComponentModels);

            // A separator follows every group except the last, and only in a role list where that
            // group produced models: with groups A, B and C, separators follow A and B, and a
            // single group gets none.
            if (componentPermissions.Length <= 1 || componentPermissions.Length - 1 == index)
            {
                continue;
            }

            if (operatorComponentModels.Count > 0)
            {
                operatorModels.Add(new EmptyConfigurationViewModel());
            }

            if (viewerComponentModels.Count > 0)
            {
                viewerModels.Add(new EmptyConfigurationViewModel());
            }
        }

        operatorComponentPrivileges = operatorModels;
        viewerComponentPrivileges = viewerModels;
    }

    /// <summary>
    /// Only ComponentPermissionBoolConfigDto entries produce a model; other config types are
    /// dropped, so a group without any gets an empty list and no separator.
    /// </summary>
    private static IList<ConfigurationViewModelBase> ConvertToComponentPermissionViewModels(string componentId, IEnumerable<ComponentPermissionConfigDto> permissionConfigurations)
    {
        IList<ConfigurationViewModelBase> models = new List<ConfigurationViewModelBase>();
        foreach (var configDataDto in permissionConfigurations)
        {
            ConfigurationViewModelBase model;
            if (configDataDto is ComponentPermissionBoolConfigDto boolConfigDataDto)
            {
                var configuration = new BoolConfiguration(componentId, boolConfigDataDto);
                model = new BoolConfigurationViewModel(configuration);
                configuration.ResetSelectedValue();
                models.Add(model);

                // for now, all configurations have single selection, so they have default value already
            }
        }

        return models;
    }

    /// <summary>
    /// Switching between Operator and Viewer first snapshots the displayed collection, edits
    /// included, as the outgoing role's list and removes that role's entries from the DTO; any
    /// other role shows an empty list.
    /// </summary>
    private void LoadComponentPrivileges(RoleTypeDto role)
    {
        IReadOnlyList<ConfigurationViewModelBase> privilegesToBeAdded;
        switch (role)
        {
            case RoleTypeDto.Operator:
                privilegesToBeAdded = operatorComponentPrivileges;
                if (currentRoleType == RoleTypeDto.Viewer)
                {
                    // ToList copies the collection before the Clear below empties it; the items
                    // stay the same view model objects.
                    viewerComponentPrivileges = ComponentPermissionViewModels.ToList().ToReadOnly();
                    CleanComponentPrivileges(viewerComponentPrivileges.Where(vm => vm is not EmptyConfigurationViewModel));
                }
                break;
            case RoleTypeDto.Viewer:
                privilegesToBeAdded = viewerComponentPrivileges;
                if (currentRoleType == RoleTypeDto.Operator)
                {
                    operatorComponentPrivileges = ComponentPermissionViewModels.ToList().ToReadOnly();
                    CleanComponentPrivileges(operatorComponentPrivileges.Where(vm => vm is not EmptyConfigurationViewModel));
                }
                break;
            default:
                privilegesToBeAdded = new List<ConfigurationViewModelBase>();
                break;
        }

        currentRoleType = role;
        ComponentPermissionViewModels.Clear();
        ComponentPermissionViewModels.AddRange(privilegesToBeAdded);
        // Raised because the visible list, and with it whether the tab has data, has just changed.
        OnPropertyChanged(nameof(HasPermissionDataForCurrentRole));
    }

    private void LoadComponentPrivilegeValues()
    {
        var settingValues = GetComponentSettingValues();
        foreach (var mViewModel in ViewModels)
        {
            var privilege = mViewModel.Permission;
            // Privileges are matched on the pair of component id and permission id; a model with
            // no stored entry keeps its current value.
            var key = (privilege.Privilege.ComponentId, privilege.PermissionId);
            if (settingValues.TryGetValue(key, out var privilegeDto))
            {
                privilege.SetSharedPrivilege(privilegeDto);
            }
        }
    }

    private void ShareUIStateWithCompositePrivilegeDto()
    {
        if (identityPrivileges is null)
        {
            return;
        }

        // Removing the visible models' entries first avoids a second entry for the same key, and
        // it also leaves ComponentPrivileges as a non-null list, which the next line relies on.
        CleanComponentPrivileges(ViewModels);

        var updatedPrivileges = identityPrivileges.ComponentPrivileges.ToList();
        foreach (var viewModel in ViewModels)
        {
            // Each visible non-separator model contributes its current Privilege, taking the place
            // of the entry removed above.
            updatedPrivileges.Add(viewModel.Permission.Privilege);
        }

        identityPrivileges.ComponentPrivileges = updatedPrivileges.ToList();
    }

    private void CleanComponentPrivileges(IEnumerable<ConfigurationViewModelBase> privilegesToBeRemoved)
    {
        if (identityPrivileges is null)
        {
            return;
        }

        var settingValues = GetComponentSettingValues();
        // Starts from all stored privileges and drops those whose key matches a model in
        // privilegesToBeRemoved; when ComponentPrivileges is null the result is an empty list.
        var privileges = settingValues.Select(v => v.Value).ToList();

        foreach (var viewModel in privilegesToBeRemoved)
        {
            var privilege = viewModel.Permission;
            var key = (privilege.Privilege.ComponentId, privilege.PermissionId);
            if (settingValues.TryGetValue(key, out var privilegeDto))
            {
                privileges.Remove(privilegeDto);
            }
        }

        identityPrivileges.ComponentPrivileges = privileges;
    }

    /// <summary>
    /// ToDictionary throws if two stored privileges share a component id and permission id, so
    /// ComponentPrivileges must hold each key at most once; a null list yields an empty dictionary.
    /// </summary>
    private Dictionary<(string, string), ComponentPrivilegeDto> GetComponentSettingValues()
    {
        return identityPrivileges.ComponentPrivileges is not null ?
            identityPrivileges.ComponentPrivileges.ToDictionary(privilege => (privilege.ComponentId, privilege.PermissionId), privilege => privilege) :
            new Dictionary<(string, string), ComponentPrivilegeDto>();
    }
}
