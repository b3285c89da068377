/*
 * Declares a search-progress view model whose only member is a read-only searching flag.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace Client.Recording.WorkspaceRecordings
{
    public interface ISearchProgressControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        bool IsSearching { get; }
    }
}
