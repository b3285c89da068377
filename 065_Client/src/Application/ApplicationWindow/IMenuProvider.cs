/*
 * Same two members as IMenuControlViewModel: an application menu and per-workspace menus.
 */
using System.Collections.Generic;

namespace Client.Application.ApplicationWindow
{
    public interface IMenuProvider
    {
        IMenuViewModelBase ApplicationMenuViewModel { get; }

        IEnumerable<IMenuViewModelBase> WorkspaceMenuViewModels { get; }
    }
}
