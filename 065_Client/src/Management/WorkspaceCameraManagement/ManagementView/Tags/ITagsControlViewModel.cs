using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;



namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    /// <summary>
    /// Tag tree view model.
    /// </summary>
    public interface ITagsControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The selection events are mutually exclusive; each selection change raises exactly one
        /// kind.
        /// </summary>
        event EventHandler NoNodeSelected;
        event EventHandler AllCamerasNodeSelected;
        event EventHandler WarningNodeSelected; //Warning node is equivalent to the Otherish Errors tag

        /// <summary>
        /// Raised for user-created tags; the args carry the selected node.
        /// </summary>
        event EventHandler<CustomNodeSelectedEventArgs> CustomNodeSelected;

        /// <summary>
        /// Tree that the view binds to.
        /// </summary>
        NodeTreeViewModel NodeViewModel { get; }
        ReadOnlyObservableCollection<NodeViewModel> RootNodes { get; }
        /// <summary>
        /// Null when no node is selected.
        /// </summary>
        NodeViewModel SelectedNode { get; }

        /// <summary>
        /// Opens up the dialog where the user can specify the new tag node name, and if appropiate adds the node to the selected node
        /// </summary>
        ICommand NewTagCommand { get; }

        /// <summary>
        /// Deletes the currently selected tag node if a child node is selected
        /// </summary>
        ICommand DeleteTagCommand { get; }

        /// <summary>
        /// Renames the currently selected tag node if a child node is selected
        /// </summary>
        ICommand RenameTagCommand { get; }
    }
}
