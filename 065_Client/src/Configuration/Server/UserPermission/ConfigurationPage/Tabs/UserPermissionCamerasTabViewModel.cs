/*
 * Backs the cameras permission tab. LoadPrivileges wraps each camera privilege DTO in a
 * CameraResourceViewModel for the given role and appends it to CameraPrivileges.
 * ApplyRolePrivileges passes a new role to every loaded camera, and ClearPrivileges empties both
 * the list and the selection. Every camera view model reaches the selection through a callback to
 * this tab's SelectedCameras, so all cameras share one selection collection. Reloading needs
 * ClearPrivileges first, because loading appends rather than replaces.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Properties;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    /// <summary>
    /// ViewModel for UserPermissionCamerasTabView.
    /// </summary>
    internal class UserPermissionCamerasTabViewModel : StaticUserPermissionTabViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserPermissionCamerasTabViewModel"/> class.
        /// </summary>
        public UserPermissionCamerasTabViewModel()
        {
            // Both collections are created here, so neither is null after construction.
            this.CameraPrivileges = new ConcurrentObservableCollection<CameraResourceViewModel>();
            this.SelectedCameras = new ObservableCollection<CameraResourceViewModel>();
        }

        /// <inheritdoc/>
        public override string Title => Resources.Cameras;

        public override string TelemetryName => UserInteractionTelemetryResources.Cameras;

        public override string AutomationId => "cameras";

        public override int DisplayOrder => 1;

        /// <summary>
        /// Gets camera privileges.
        /// </summary>
        public ConcurrentObservableCollection<CameraResourceViewModel> CameraPrivileges { get; }

        /// <summary>
        /// Gets or sets the collection of selected cameras.
        /// </summary>
        public ObservableCollection<CameraResourceViewModel> SelectedCameras
        {
            // Stored through the base class's Get/Set rather than a backing field; the setter is
            // private and only the constructor assigns it.
            get => this.Get<ObservableCollection<CameraResourceViewModel>>();
            private set => this.Set(value);
        }

        /// <inheritdoc/>
        public override void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role)
        {
            // Only the selection is reset here; existing CameraPrivileges entries stay, and the
            // new ones are added after them.
            this.SelectedCameras.Clear();

            // The callback returns whatever SelectedCameras holds at the moment it is invoked
            // instead of capturing one instance. ToList builds all view models before the
            // collection is touched, so AddRange receives them as one batch.
            var cameras = identityPrivileges.CameraPrivileges.Select(
                privilege => new CameraResourceViewModel(privilege, role, () => this.SelectedCameras, false)).ToList();

            this.CameraPrivileges.AddRange(cameras);
        }

        public override void ApplyRolePrivileges(RoleTypeDto role)
        {
            // Does nothing when no privileges are loaded.
            foreach (CameraResourceViewModel camera in this.CameraPrivileges)
            {
                camera.ApplyRolePrivileges(role);
            }
        }

        /// <inheritdoc/>
        public override void ClearPrivileges()
        {
            // The selection is cleared before the items, so it never holds cameras that have
            // already left CameraPrivileges.
            this.SelectedCameras.Clear();
            this.CameraPrivileges.Clear();
        }
    }
}
