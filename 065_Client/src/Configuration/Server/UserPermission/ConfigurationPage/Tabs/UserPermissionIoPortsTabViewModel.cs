/*
 * Supplies the I/O ports tab of the user permission page, placed third by DisplayOrder.
 * LoadPrivileges wraps each I/O port privilege from the incoming DTO in a PortResourceViewModel
 * and appends it to PortPrivileges, the collection the tab shows. ClearPrivileges empties that
 * collection again. All port items share the tab's single SelectedPorts collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Properties;
using WindowsClientApi.Common.UserHandling;
using static Client.Common.Telemetering.UserInteractionTelemetryResources;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    internal class UserPermissionIoPortsTabViewModel : StaticUserPermissionTabViewModelBase
    {
        public UserPermissionIoPortsTabViewModel()
        {
            PortPrivileges = new ConcurrentObservableCollection<PortResourceViewModel>();
            SelectedPorts = new ObservableCollection<PortResourceViewModel>();
        }

        public override string Title => Resources.PrivilegeDialog_IO;
        public override string TelemetryName => Io;
        public override string AutomationId => "io";
        public override int DisplayOrder => 3;

        public ConcurrentObservableCollection<PortResourceViewModel> PortPrivileges { get; }

        public ObservableCollection<PortResourceViewModel> SelectedPorts
        {
            get => Get<ObservableCollection<PortResourceViewModel>>();
            private set => Set(value);
        }

        public override void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role)
        {
            // Each item gets a lambda rather than the collection itself, so SelectedPorts is read
            // whenever the item invokes it. The role argument is not used here.
            var portPrivileges = identityPrivileges.IOPortPrivileges.Select(privilege => 
            new PortResourceViewModel(privilege, () => SelectedPorts)).ToList();
            // AddRange appends, so loading twice without ClearPrivileges in between would list
            // every port twice.
            PortPrivileges.AddRange(portPrivileges);
        }

        public override void ClearPrivileges()
        {
            PortPrivileges.Clear();
        }
    }
}
