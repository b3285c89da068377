/*
 * Exposes the application menu and the workspace menus to the menu control, reading both from the
 * menu provider each time they are asked for.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow.Private.Menus
{
    public class MenuControlViewModel : ViewModelBase, IMenuControlViewModel
    {
        private readonly IMenuProvider menuProvider;

        public MenuControlViewModel(IMenuProvider menuProvider)
        {
            this.menuProvider = menuProvider;
        }

        public IMenuViewModelBase ApplicationMenuViewModel => menuProvider.ApplicationMenuViewModel;

        public IEnumerable<IMenuViewModelBase> WorkspaceMenuViewModels => menuProvider.WorkspaceMenuViewModels;
    }
}
