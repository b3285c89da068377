/*
 * Declares the bindable workspace panel contract: expansion, enablement and selected tab, plus a
 * visibility the view can only read.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Windows;

namespace Client.Application.Workspace
{
    public interface IWorkspacePanelViewModel : IViewModelBase, INotifyPropertyChanged
    {
        bool IsExpanded { get; set; }
        bool IsEnabled { get; set; }
        Visibility PanelVisibility { get; }
        int SelectedTabItem { get; set; }
    }
}
