/*
 * Builds the camera management workspace's view model by linking a tag tree, a device list and a
 * toolbar, and exposing device commands to both the view and a shared commands proxy. The
 * constructor creates the toolbar through a factory and points it back at this workspace. It
 * builds the device list from column and menu flags, and routes each tag-node selection event to a
 * matching device list filter. It then creates the commands, leaving out edit and remove when the
 * parameters deny them, and copies every command into the proxy. Each command reads the current
 * device selection only when it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.Workspace;
using Client.Common.Flyout;
using Client.Properties;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags;
using Client.Management.WorkspaceCameraManagement.Private;

namespace Client.Management.WorkspaceCameraManagement
{
    [SingleInstance]
    public class CameraManagementControlViewModel : ViewModelBase, ICameraManagementControlViewModel
    {
        /// <summary>
        /// Stored so that each read of Flyouts can ask the provider again.
        /// </summary>
        private readonly ICameraManagementFlyoutProvider flyoutProvider;

        public CameraManagementControlViewModel(
            ICameraManagementFlyoutProvider flyoutProvider,
            DeviceListCommandsProxy deviceListCommandsProxy,
            ICameraManagementControlViewModelParameters cameraManagementControlViewModelParameters,
            ITagsControlViewModel tagsControlViewModel,
            Func<bool, ICameraManagementToolBarViewModel> toolBarViewModelProvider,
            bool isManageDevicesButtonsVisible)
        {
            this.flyoutProvider = flyoutProvider;
            
            // Only the proxy is checked here, because CreateCommands writes all seven commands
            // into it.
            Parameter.RequiresNotNull(deviceListCommandsProxy, nameof(deviceListCommandsProxy));

            // The factory takes the flag that decides whether the manage-devices buttons show, and
            // the toolbar is then given this view model as its workspace.
            ToolBarViewModel = toolBarViewModelProvider.Invoke(isManageDevicesButtonsVisible);
            ToolBarViewModel.AssociatedWorkspace = this;

            TagsViewModel = tagsControlViewModel;

            // Six flags from the parameters set which columns, the security menu and
            // backup/restore the device list offers.
            DevicesViewModel = new DeviceListControlViewModel(
                cameraManagementControlViewModelParameters.IsCameraNamesColumnVisible,
                cameraManagementControlViewModelParameters.IsManufacturerColumnVisible,
                cameraManagementControlViewModelParameters.IsHttpsColumnVisible,
                cameraManagementControlViewModelParameters.IsDotxColumnVisible,
                cameraManagementControlViewModelParameters.IsSecurityMenuVisible,
                cameraManagementControlViewModelParameters.IsBackupRestoreEnabled);
                       
            // Each tag-tree selection changes only which devices the list shows; a custom node
            // passes its name and device ids on to the filter.
            TagsViewModel.AllCamerasNodeSelected += (o, e) =>
            {
                DevicesViewModel.ShowAllDevices();
            };

            TagsViewModel.WarningNodeSelected += (o, e) =>
            {
                DevicesViewModel.ShowDevicesWithWarnings();
            };

            TagsViewModel.CustomNodeSelected += (o, e) =>
            {
                DevicesViewModel.ShowDevices(e.Name, e.DeviceIds);
            };

            CreateCommands(deviceListCommandsProxy, cameraManagementControlViewModelParameters.CanEditDevices,
                cameraManagementControlViewModelParameters.CanRemoveDevices);
        }

        public string AutomationId => "cameramanagement_button";

        public WorkspaceIdentifier Identifier => WorkspaceIdentifier.CameraManagement;

        public string Name => Resources.Workspace_CameraManagement;

        public bool IsAggregated => true;

        public ICameraManagementToolBarViewModel ToolBarViewModel { get; }

        /// <summary>
        /// A new one-element array is built on every read.
        /// </summary>
        public IEnumerable<IToolBarViewModelBase> ToolBars => new[] { ToolBarViewModel };

        /// <summary>
        /// The provider is called on every read, with no caching.
        /// </summary>
        public IEnumerable<IFlyoutItemViewModel> Flyouts => flyoutProvider.Provide(this);

        public ITagsControlViewModel TagsViewModel { get; private set; }

        public DeviceListControlViewModel DevicesViewModel { get; private set; }

        public ICommand WebHyperlinkCommand { get; private set; }

        public ICommand EditDevicesEndpointCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        public ICommand EditCredentialsCommand { get; private set; }

        public ICommand CredentialsMismatchCommand { get; private set; }

        public ICommand TagCommand { get; private set; }

        public ICommand UntagCommand { get; private set; }

        /// <summary>
        /// Every selection lambda reads DevicesViewModel when a command runs, so the commands
        /// always act on the current selection and not on one captured at construction.
        /// </summary>
        private void CreateCommands(DeviceListCommandsProxy deviceListCommandsProxy, bool canEditDevices, bool canRemoveDevices)
        {
            WebHyperlinkCommand = new WebHyperlinkCommand();

            // Without edit permission this command stays null, and that null is also copied into
            // the proxy.
            if (canEditDevices)
            {
                
                EditDevicesEndpointCommand =
                    new EditDevicesEndpointCommand(this, () => DevicesViewModel.Devices.SelectedDevices);
            }

            if (canRemoveDevices)
            {
                // The third argument is passed as null.
                RemoveCommand = new RemoveCommand(this, () => DevicesViewModel.Devices.SelectedDevices, null);
            }

            EditCredentialsCommand =
                new EditCredentialsCommand(this, () => DevicesViewModel.Devices.SelectedDevices);

            CredentialsMismatchCommand = new CredentialsMismatchCommand(this);

            // Tagging is offered every child of the tree's tags node as an existing tag to pick
            // from.
            TagCommand = new ManagementView.TagCommand(this, () => DevicesViewModel.Devices.SelectedDevices,
                () => TagsViewModel.NodeViewModel.TagsNodeModel.Children);

            // Untagging takes the tag ids of the selected tree node, or null when no node is
            // selected.
            UntagCommand = new ManagementView.UntagCommand(this, () => DevicesViewModel.Devices.SelectedDevices,
                () => TagsViewModel.SelectedNode?.Node.TagIds);

            // The proxy gets the same instances as this view model, so the device list and the
            // workspace run identical commands, null ones included.
            deviceListCommandsProxy.WebHyperlinkCommand = WebHyperlinkCommand;
            deviceListCommandsProxy.EditDevicesEndpointCommand = EditDevicesEndpointCommand;
            deviceListCommandsProxy.RemoveCommand = RemoveCommand;
            deviceListCommandsProxy.EditCredentialsCommand = EditCredentialsCommand;
            deviceListCommandsProxy.CredentialsMismatchCommand = CredentialsMismatchCommand;
            deviceListCommandsProxy.TagCommand = TagCommand;
            deviceListCommandsProxy.UntagCommand = UntagCommand;
        }
    }
}
