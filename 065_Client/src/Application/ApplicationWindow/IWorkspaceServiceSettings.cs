/*
 * Stores the current workspace identifier, and listeners can observe its changes through
 * INotifyPropertyChanged.
 */
namespace Client.Application.ApplicationWindow
{
    using System.ComponentModel;
    using Workspace;

    public interface IWorkspaceServiceSettings : INotifyPropertyChanged
    {
        WorkspaceIdentifier CurrentWorkspace { get; set; }
    }
}
