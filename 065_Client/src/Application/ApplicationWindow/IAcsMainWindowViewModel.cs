/*
 * Window view model on top of IWindowViewModelBase: settable content view model and WindowState,
 * the underlying WPF Window, and Activate and Restart operations.
 */
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow.Private.Acm;
using Client.Application.Workspace.Permission;

namespace Client.Application.ApplicationWindow
{
    using Client.Application.StatusBar;
    using Workspace;
    using Acm;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    public interface IAcsMainWindowViewModel : IWindowViewModelBase
    {
        IViewModelBase MainWindowContent { get; set; }

        WindowState State { get; set; }

        Window Window { get; }

        void Activate();

        void Restart();
    }
}
