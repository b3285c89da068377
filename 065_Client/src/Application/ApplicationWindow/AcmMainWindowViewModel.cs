/*
 * Defines two main window contracts: one yields the initial content view model, the other extends
 * IWindowViewModelBase with settable content, the WPF Window, and Activate and Restart calls.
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

    public interface IAcmMainWindowContentSelector
    {
        IViewModelBase InitialContent { get; }
    }

    public interface IAcmMainWindowViewModel : IWindowViewModelBase
    {
        IViewModelBase MainWindowContent { get; set; }

        Window Window { get; }

        void Activate();

        void Restart();
    }
}
