/*
 * Supplies the views permission tab, placed second by DisplayOrder, and shows view privileges as a
 * tree that mirrors the client's cached view layout. LoadPrivileges wraps every view privilege in
 * a ViewResourceViewModel that shares SelectedViews. BuildViewPrivilegeStructure then links folder
 * children to their parents through IViewCacheService and returns only the roots, sorted by layout
 * position. Only those roots enter ViewPrivileges, so ApplyRolePrivileges, SelectAllViews and
 * ClearPrivileges loop over the top level alone.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    internal class UserPermissionViewsTabViewModel : StaticUserPermissionTabViewModelBase
    {
        private readonly IViewCacheService viewCacheService;

        public UserPermissionViewsTabViewModel(IViewCacheService viewCacheService)
        {
            this.viewCacheService = viewCacheService;
            ViewPrivileges = new ConcurrentObservableCollection<ViewResourceViewModel>();
            SelectedViews = new ObservableCollection<ViewResourceViewModel>();
        }

        public override string Title => Resources.PrivilegeDialog_Views;
        public override string TelemetryName => UserInteractionTelemetryResources.Views;
        public override string AutomationId => "views";
        public override int DisplayOrder => 2;

        public ConcurrentObservableCollection<ViewResourceViewModel> ViewPrivileges { get; }

        public ObservableCollection<ViewResourceViewModel> SelectedViews
        {
            get => Get<ObservableCollection<ViewResourceViewModel>>();
            private set => Set(value);
        }

        public override void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role)
        {
            // Unlike the port tab, each item receives the SelectedViews collection itself rather
            // than a lambda.
            var viewPrivileges = identityPrivileges.ViewPrivileges.Select
                (privilege =>
                {
                    return new ViewResourceViewModel
                        (privilege, SelectedViews);
                })
                .ToList();
            // Replaces the flat list with its root entries; children stay reachable only through
            // their parents' Children.
            viewPrivileges = BuildViewPrivilegeStructure(viewPrivileges, role);
            ViewPrivileges.AddRange(viewPrivileges);
        }

        public override void ApplyRolePrivileges(RoleTypeDto role)
        {
            foreach (var viewPrivilege in ViewPrivileges)
            {
                viewPrivilege.ApplyRolePrivileges(role);
            }
        }

        public override void ClearPrivileges()
        {
            ViewPrivileges.Clear();
        }

        public void SelectAllViews()
        {
            foreach (var viewPrivilege in ViewPrivileges)
            {
                viewPrivilege.Select();
            }
        }

        /// <summary>
        /// Update the ViewPrivileges structure to match the view structure.
        /// Since the client manages a View as a Tree we need to update the ViewPrivileges tree to match.
        /// </summary>
        private List<ViewResourceViewModel> BuildViewPrivilegeStructure(IReadOnlyCollection<ViewResourceViewModel> viewPrivileges,
            RoleTypeDto role)
        {
            // First pass: resolve each privilege's frame and attach child privileges to folders.
            // All links are made before any root is picked, so the input order does not affect
            // which entries end up as roots.
            foreach (var viewPrivilege in viewPrivileges)
            {
                var viewRootLayoutItem =
                    viewCacheService.GetServerRoot(viewPrivilege.ServerId)?.FindLayoutItemByViewFrameId(viewPrivilege.ViewId);

                // ViewFrame becomes null when the server has no cached root or the view is not in
                // its layout; such an entry gets no children attached.
                viewPrivilege.ViewFrame = viewRootLayoutItem?.ViewFrame;

                if (viewPrivilege.ViewFrame is FolderViewFrame folder)
                {
                    foreach (var childLayoutItem in folder.LayoutItems)
                    {
                        if (childLayoutItem.ViewFrame != null)
                        {
                            // A child is matched on both view id and server id; when several
                            // match, the first one is used.
                            var viewPrivilegeChild = viewPrivileges.FirstOrDefault(v =>
                                v.ViewId == childLayoutItem.ViewFrame.Id && v.ServerId == childLayoutItem.ViewFrame.ServerId);

                            if (viewPrivilegeChild == null)
                            {
                                // A missing privilege is logged for every frame type except camera
                                // frames; in either case the child is left out of the tree.
                                if (childLayoutItem.ViewFrame is not CameraViewFrame)
                                {
                                    Telvonex.Core.Logging.Log.Warn(
                                        "No privilege found for view {0} id {1}", childLayoutItem.ViewFrame.Name, childLayoutItem.ViewFrame.Id);
                                }

                                continue;
                            }

                            viewPrivilegeChild.Parent = viewPrivilege;
                            viewPrivilege.Children.Add(viewPrivilegeChild);
                        }
                    }
                }
            }

            // The roots are then ordered by their layout item's LayoutIndex. An entry with no
            // layout item gets a null key, which the default comparer sorts first, so indices 2,
            // null, 0 come out as null, 0, 2.
            var viewPrivilegesToDisplay = new List<ViewResourceViewModel>();

            // Entries that no folder claimed become roots. When the role is system administrator,
            // ShowEdit is turned off for them.
            foreach (var viewPrivilege in viewPrivileges.Where(viewPrivilege => viewPrivilege.Parent == null))
            {
                viewPrivilege.ShowEdit = role != RoleTypeDto.SystemAdministrator;
                viewPrivilegesToDisplay.Add(viewPrivilege);
            }

            // Sort view privileges in the order of the views
            return viewPrivilegesToDisplay.OrderBy(v =>
                    viewCacheService.GetServerRoot(v.ServerId)?.FindLayoutItemByViewFrameId(v.ViewId)?.LayoutIndex)
                .ToList();
        }
    }
}
