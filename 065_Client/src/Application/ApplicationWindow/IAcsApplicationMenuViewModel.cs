/*
 * Adds workspace menu entries and a settable IsOpen flag, so a binding can open or close the menu,
 * to IMenuViewModelBase.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI;

namespace Client.Application.ApplicationWindow
{
    using Private.Menus;
    using System.Diagnostics.CodeAnalysis;

    public interface IAcsApplicationMenuViewModel : IMenuViewModelBase
    {
        IEnumerable<IWorkspaceMenuItemViewModel> WorkspaceMenuItems { get; }

        bool IsOpen { get; set; }
    }
}
