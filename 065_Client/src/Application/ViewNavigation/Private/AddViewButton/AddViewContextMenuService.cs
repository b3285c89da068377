/*
 * Turns one CommandOptions into the six entries of the add-view context menu. The constructor
 * receives one factory delegate per view kind. CreateMenuItems calls every factory with the same
 * options and wraps each resulting command in a CameraMenuItemViewModel, together with a theme
 * icon, a localized caption and a fixed automation id. The service keeps no state besides the
 * factories, so each call yields new items and new commands.
 */
namespace Client.Application.ViewNavigation.Private.AddViewButton
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Client.Application.ViewNavigation.Commands;
    using Client.LiveView.Views.UI;
    using Client.Themes;

    internal class AddViewContextMenuService : IAddViewContextMenuService
    {
        /* Contains a reference to the function that provides the AddCameraViewCommand */
        private readonly Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider;

        /* Contains a reference to the function that provides the AddGridViewCommand */
        private readonly Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider;

        /* Contains a reference to the function that provides the AddSalvoViewCommand */
        private readonly Func<CommandOptions, AddSalvoViewCommand> addSalvoViewCommandProvider;

        /* Contains a reference to the function that provides the AddMapViewCommand */
        private readonly Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider;

        /* Contains a reference to the function that provides the AddWebpageViewCommand */
        private readonly Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider;

        /* Contains a reference to the function that provides the AddGroupViewCommand */
        private readonly Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider;

        public AddViewContextMenuService
        (
            Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider, 
            Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider, 
            Func<CommandOptions, AddSalvoViewCommand> addSalvoViewCommandProvider, 
            Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider, 
            Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider, 
            Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider
        )
        {
            // The factories are stored as given and none is invoked here, so a factory that throws
            // fails inside CreateMenuItems rather than at construction.
            this.addCameraViewCommandProvider = addCameraViewCommandProvider;
            this.addGridViewCommandProvider = addGridViewCommandProvider;
            this.addSalvoViewCommandProvider = addSalvoViewCommandProvider;
            this.addMapViewCommandProvider = addMapViewCommandProvider;
            this.addWebpageViewCommandProvider = addWebpageViewCommandProvider;
            this.addGroupViewCommandProvider = addGroupViewCommandProvider;
        }

        /// <summary>
        /// Returns exactly six items, in the menu order grid, sequence, camera, map, web page,
        /// group. This order differs from the constructor's parameter order, and reordering the Add
        /// calls below reorders the menu. All six commands receive the same commandOptions
        /// instance.
        /// </summary>
        public IEnumerable<MenuItemViewModelBase> CreateMenuItems(CommandOptions commandOptions)
        {
            IList<MenuItemViewModelBase> menuItems = new List<MenuItemViewModelBase>();

            menuItems.Add(CreateGridViewMenuItem(commandOptions));
            menuItems.Add(CreateSequenceViewMenuItem(commandOptions));
            menuItems.Add(CreateCameraViewMenuItem(commandOptions));
            menuItems.Add(CreateMapViewMenuItem(commandOptions));
            menuItems.Add(CreateWebPageViewMenuItem(commandOptions));
            menuItems.Add(CreateGroupViewMenuItem(commandOptions));

            return menuItems;
        }

        /// <summary>
        /// Every helper follows the same steps: call its factory for the command, build a new Image
        /// from a theme source, construct the item with a resource caption and the command, then
        /// set its AutomationId.
        /// </summary>
        private MenuItemViewModelBase CreateGridViewMenuItem(CommandOptions commandOptions)
        {
            ICommand command = addGridViewCommandProvider(commandOptions);

            // A new Image is made for each item because a WPF element can have only one visual
            // parent, so a single icon element cannot be shared between menu items.
            Image icon = new Image { Source = ThemeImageConstants.AddSplitMenuItem };
            // The caption comes from the generated Client.Properties.Resources class, so its text
            // follows the resource culture in effect when the menu is built.
            CameraMenuItemViewModel menuItem = new CameraMenuItemViewModel(icon, Client.Properties.Resources.AddViewMenuItem_NewGridView, command, null);

            // Keep these id strings stable and distinct from each other, since anything that finds
            // a menu item by its automation id depends on the exact text.
            menuItem.AutomationId = "split_view_menuitem";

            return menuItem;
        }

        private MenuItemViewModelBase CreateSequenceViewMenuItem(CommandOptions commandOptions)
        {
            // The sequence entry is backed by the salvo factory, so choosing it runs
            // AddSalvoViewCommand.
            ICommand command = addSalvoViewCommandProvider(commandOptions);

            Image icon = new Image { Source = ThemeImageConstants.AddSequenceMenuItem };
            CameraMenuItemViewModel menuItem = new CameraMenuItemViewModel(icon, Client.Properties.Resources.AddViewMenuItem_NewSequenceView, command, null);

            menuItem.AutomationId = "sequence_menuitem";

            return menuItem;
        }

        private MenuItemViewModelBase CreateCameraViewMenuItem(CommandOptions commandOptions)
        {
            ICommand command = addCameraViewCommandProvider(commandOptions);

            Image icon = new Image { Source = ThemeImageConstants.AddCameraViewMenuItem };
            CameraMenuItemViewModel menuItem = new CameraMenuItemViewModel(icon, Client.Properties.Resources.AddViewMenuItem_NewCameraView, command, null);

            menuItem.AutomationId = "camera_view_menuitem";

            return menuItem;
        }

        private MenuItemViewModelBase CreateMapViewMenuItem(CommandOptions commandOptions)
        {
            // Map, web page and group entries repeat the same pattern; adding a new view kind
            // needs a new factory parameter, a helper like these and an Add call in
            // CreateMenuItems.
            ICommand command = addMapViewCommandProvider(commandOptions);

            Image icon = new Image { Source = ThemeImageConstants.AddMapViewMenuItem };
            CameraMenuItemViewModel menuItem = new CameraMenuItemViewModel(icon, Client.Properties.Resources.AddViewMenuItem_NewMapView, command, null);

            menuItem.AutomationId = "map_view_menuitem";

            return menuItem;
        }

        private MenuItemViewModelBase CreateWebPageViewMenuItem(CommandOptions commandOptions)
        {
            ICommand command = addWebpageViewCommandProvider(commandOptions);

            Image icon = new Image { Source = ThemeImageConstants.AddWebPageMenuItem };
            CameraMenuItemViewModel menuItem = new CameraMenuItemViewModel(icon, Client.Properties.Resources.AddViewMenuItem_NewWebPageView, command, null);

            menuItem.AutomationId = "web_page_menuitem";

            return menuItem;
        }

        private MenuItemViewModelBase CreateGroupViewMenuItem(CommandOptions commandOptions)
        {
            // The group entry is appended last, so it appears at the bottom of the menu.
            ICommand command = addGroupViewCommandProvider(commandOptions);

            Image icon = new Image { Source = ThemeImageConstants.AddGroupMenuItem };
            CameraMenuItemViewModel menuItem = new CameraMenuItemViewModel(icon, Client.Properties.Resources.AddViewMenuItem_NewGroupView, command, null);

            menuItem.AutomationId = "group_view_menuitem";

            return menuItem;
        }
    }
}
