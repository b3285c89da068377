/*
 * Exposes one application menu and a sequence of per-workspace menus, all typed as
 * IMenuViewModelBase.
 */
using System.Collections.Generic;

namespace Client.Application.ApplicationWindow
{
    public interface IMenuControlViewModel
    {
        IMenuViewModelBase ApplicationMenuViewModel { get; }

        IEnumerable<IMenuViewModelBase> WorkspaceMenuViewModels { get; }
    }
}
