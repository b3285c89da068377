using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags;



namespace Client.Management.WorkspaceCameraManagement
{
    /// <summary>
    /// Workspace for managing devices, with a tag tree beside the device list.
    /// </summary>
    public interface ICameraManagementControlViewModel : IWorkspaceControlViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Tag selection decides which devices the list shows and which tag the Tag and Untag
        /// commands use.
        /// </summary>
        ITagsControlViewModel TagsViewModel { get; }
        /// <summary>
        /// Exposed as the concrete type, so the interface is tied to that class.
        /// </summary>
        DeviceListControlViewModel DevicesViewModel { get; }

        /// <summary>
        /// Opens up the UI that handles editing of device endpoints
        /// </summary>
        ICommand EditDevicesEndpointCommand { get; }

        /// <summary>
        /// Removes the devices that are selected and NOT part of a tag group
        /// </summary>
        ICommand RemoveCommand { get; }

        /// <summary>
        /// Opens up the UI that handles editing of device credentials
        /// </summary>
        ICommand EditCredentialsCommand { get; }

        /// <summary>
        /// Tags the selected devices if a single tag node is selected
        /// </summary>
        ICommand TagCommand { get; }

        /// <summary>
        /// Untags the selected devices if a single tag node is selected
        /// </summary>
        ICommand UntagCommand { get; }

        /// <summary>
        /// Toolbar with add, replace and report actions for this workspace.
        /// </summary>
        ICameraManagementToolBarViewModel ToolBarViewModel { get; }
  }
}
