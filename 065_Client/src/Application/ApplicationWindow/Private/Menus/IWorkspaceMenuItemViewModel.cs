/*
 * Menu entry for one workspace: display name and settable active flag, with change notification.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;

namespace Client.Application.ApplicationWindow.Private.Menus
{
    public interface IWorkspaceMenuItemViewModel : IViewModelBase, INotifyPropertyChanged
    {
        string Name { get; }

        bool IsActive { get; set; }
    }
}
