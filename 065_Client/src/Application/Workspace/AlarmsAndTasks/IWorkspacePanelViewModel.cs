/*
 * Workspace panel bindings with change notification: settable expanded, enabled and selected tab,
 * a read-only visibility and an alarms access flag.
 */
using Telvonex.UI.Mvvm;
using System.Windows;
using System.ComponentModel;

namespace Client.Application.Workspace.AlarmsAndTasks
{
    public interface IWorkspacePanelViewModel : IViewModelBase, INotifyPropertyChanged
    {
        bool IsExpanded { get; set; }

        bool IsEnabled { get; set; }

        Visibility PanelVisibility { get; }

        int SelectedTabItem { get; set; }

        bool CanAccessAlarms { get; }
    }
}
