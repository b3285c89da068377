/*
 * View model for the server status dialog: an untyped items source with a selection collection, a
 * connecting status text, and commands to retry all servers or act on the selected items.
 */
using Telvonex.UI.Mvvm;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Client.Application.LogOn.Private.Status
{
    public interface IServerStatusDialogViewModel : IDialogViewModelBase
    {
        IEnumerable ItemsSource { get; }

        ObservableCollection<object> SelectedItems { get; }

        string ConnectingStatusText { get; }

        ICommand RetryAllCommand { get; }

        ICommand CheckSelectedItemsCommand { get; }
    }
}
