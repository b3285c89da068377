/*
 * Builds the add-view context menu items when asked, passing the injected menu service a new
 * CommandOptions that holds the main window, this view model and the parent accessor.
 */
namespace Client.Application.ViewNavigation.Private.AddViewButton
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using Telvonex.UI.Mvvm;

    using Client.Application.ViewNavigation.Commands;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;

    public class AddViewButtonViewModel : ViewModelBase
    {
        private readonly IAddViewContextMenuService addViewContextMenuService;
        private readonly Func<FolderViewFrame> getParentFunc;

        public AddViewButtonViewModel(IAddViewContextMenuService addViewContextMenuService, Func<FolderViewFrame> getParentFunc)
        {
            this.addViewContextMenuService = addViewContextMenuService;
            this.getParentFunc = getParentFunc;
        }

        /// <summary>
        /// Recomputed on every read, so each get builds new options and a new set of items and
        /// commands.
        /// </summary>
        public IEnumerable<MenuItemViewModelBase> ContextMenuItems => addViewContextMenuService.CreateMenuItems(CreateCommandOptions());

        private CommandOptions CreateCommandOptions()
        {
            // Because of the null-conditional, mainWindow is null when there is no current
            // Application, and it is passed on unchecked.
            Window mainWindow = System.Windows.Application.Current?.MainWindow;
            // getParentFunc is passed without being called, so the parent frame is looked up only
            // when a consumer invokes it.
            return new CommandOptions(mainWindow, this, getParentFunc);
        }
    }
}
