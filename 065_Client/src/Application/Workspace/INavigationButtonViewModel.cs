/*
 * Button for switching workspace: automation id, name, accessibility, a settable active flag and
 * the workspace it stands for.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace Client.Application.Workspace
{
    public interface INavigationButtonViewModel : IViewModelBase, INotifyPropertyChanged
    {
        string AutomationId { get; }

        string Name { get; }

        bool IsAccessible { get; }

        bool IsActive { get; set; }

        IWorkspaceControlViewModel Workspace { get; }
    }
}
