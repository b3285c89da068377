/*
 * Exposes one read-only property: the view model a main window uses as its initial content.
 */
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow.Private.Acm;
using Client.Application.Workspace.Permission;

namespace Client.Application.ApplicationWindow
{
    using Client.Application.StatusBar;
    using Workspace;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    public interface IAcsMainWindowContentSelector
    {
        IViewModelBase InitialContent { get; }
    }
}
