/*
 * Declares the view model behind a tag tree. It exposes the tree and its root nodes as a read-only
 * collection, the selected node, and commands to create, delete and rename tags.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceManagement.List.Tags
{
    public interface ITagsControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        NodeTreeViewModel NodeViewModel { get; }

        ReadOnlyObservableCollection<NodeViewModel> RootNodes { get; }

        NodeViewModel SelectedNode { get; }

        ICommand NewTagCommand { get; }

        ICommand DeleteTagCommand { get; }

        ICommand RenameTagCommand { get; }

        /// <summary>
        /// There is one event for each kind of selection, and only the custom-node event carries
        /// arguments.
        /// </summary>
        event EventHandler NoNodeSelected;

        event EventHandler AllCamerasNodeSelected;

        event EventHandler WarningNodeSelected;

        event EventHandler<CustomNodeSelectedEventArgs> CustomNodeSelected;
    }
}
