/*
 * Attaches a context menu to a ListBox of view navigation items and decides, each time the menu
 * opens, which entries apply to the item under the pointer. Entries are rebuilt whenever the
 * DataContext changes: one show-on entry per screen from the move-tab service, a separator, then
 * edit and remove entries bound to the ViewNavigationViewModel's commands, all starting collapsed.
 * The opening handler records the clicked item and sets the command parameters. A screen entry
 * then opens that item's layout on the chosen screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Common.UI;
using Client.Properties;
using CA.Core.Properties;
using Client.Tabs;

namespace Client.Views.Navigation.Basic.Views
{
    public class ContextMenuBehavior : BehaviorBase<ListBox>
    {
        private readonly IMoveTabService moveTabService;
        private readonly IOpenTabService openTabService;
        private readonly ICommand openViewOnScreenCommand;
        private System.Windows.Controls.MenuItem removeMenuItem;
        private System.Windows.Controls.MenuItem editMenuItem;
        /// <summary>
        /// Set by each context menu opening and read when a screen entry runs; it keeps the item
        /// from the last opening, which may be null.
        /// </summary>
        private ViewItemViewModel targetItem;

        public ContextMenuBehavior()
        {
            this.moveTabService = ServiceResolver.Resolve<IMoveTabService>();
            this.openTabService = ServiceResolver.Resolve<IOpenTabService>();

            this.openViewOnScreenCommand = new RelayCommand(this.OpenViewOnScreen);
            this.targetItem = null;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // A ContextMenu already set on the ListBox is reused; its items are replaced by
            // UpdateContextMenuItems.
            if (this.AssociatedObject.ContextMenu == null)
            {
                this.AssociatedObject.ContextMenu = new ContextMenu();
            }

            this.AssociatedObject.ContextMenuOpening += this.OnContextMenuOpening;
            this.AssociatedObject.DataContextChanged += this.OnDataContextChanged;
            // Builds entries for a DataContext that is already present, since DataContextChanged
            // only reports later changes.
            this.UpdateContextMenuItems(this.AssociatedObject.DataContext as ViewNavigationViewModel);
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            // Only the handlers are removed; the built menu items stay on the ListBox.
            this.AssociatedObject.ContextMenuOpening -= this.OnContextMenuOpening;
            this.AssociatedObject.DataContextChanged -= this.OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateContextMenuItems(e.NewValue as ViewNavigationViewModel);
        }

        private void UpdateContextMenuItems(ViewNavigationViewModel datacontext)
        {
            // Cleared first so repeated rebuilds do not stack entries. With a null DataContext the
            // menu stays empty, and the edit and remove fields keep their previous values, or null
            // before the first build.
            this.AssociatedObject.ContextMenu.Items.Clear();

            if (datacontext == null)
            {
                return;
            }

            // The screen list is read at rebuild time, not at opening, so later changes in the
            // possible screens show up only after the next rebuild.
            var screens = this.moveTabService.GetPossibleScreens(this.AssociatedObject);

            if (screens.Any())
            {
                foreach (var screen in screens)
                {
                    // Header receives screen.Index + 1, so a screen with Index 0 is offered as 1;
                    // the Screen itself becomes the command parameter that OpenViewOnScreen reads.
                    this.AssociatedObject.ContextMenu.Items.Add(new System.Windows.Controls.MenuItem
                                                                        {
                                                                            Header
                                                                                = Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1),
                                                                            Command = this.openViewOnScreenCommand,
                                                                            Visibility = Visibility.Collapsed,
                                                                            CommandParameter = screen
                                                                        });
                }
                // Added only when there is at least one screen entry, so an empty screen list
                // leaves no stray separator.
                this.AssociatedObject.ContextMenu.Items.Add(new Separator { Visibility = Visibility.Collapsed });
            }

            // Kept in fields because OnContextMenuOpening sets their CommandParameter and
            // visibility apart from the screen entries.
            this.editMenuItem = new System.Windows.Controls.MenuItem
            {
                Header = Resources.Views_Edit_View,
                Visibility = Visibility.Collapsed,
                Command = datacontext.EditViewCommand
            };
            this.removeMenuItem = new System.Windows.Controls.MenuItem
            {
                Header = Resources.Views_Remove_View,
                Visibility = Visibility.Collapsed,
                Command = datacontext.RemoveViewCommand
            };

            this.AssociatedObject.ContextMenu.Items.Add(this.editMenuItem);
            this.AssociatedObject.ContextMenu.Items.Add(this.removeMenuItem);
        }

        /// <summary>
        /// Handles ContextMenu visibility based on datacontext
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var parentViewModel = this.AssociatedObject.DataContext as ViewNavigationViewModel;
            // The element under the pointer inside a list row inherits that row's DataContext, so
            // a right-click on empty ListBox space yields no ViewItemViewModel.
            this.targetItem = (e.OriginalSource as FrameworkElement)?.DataContext as ViewItemViewModel;

            // A missing view model, a click outside any item, or a root frame collapses every
            // entry and hides the whole menu.
            if (parentViewModel == null || this.targetItem == null || this.targetItem.ViewFrame is RootViewFrame)
            {
                this.SetMenuItemVisibility(Visibility.Collapsed);
                this.AssociatedObject.ContextMenu.Visibility = Visibility.Collapsed;
                return;
            }

            this.AssociatedObject.ContextMenu.Visibility = Visibility.Visible;

            // Remove receives the LayoutItem and edit the ViewFrame; both are reset at each
            // opening so they refer to the item just clicked.
            this.removeMenuItem.CommandParameter = this.targetItem.LayoutItem;
            this.editMenuItem.CommandParameter = this.targetItem.ViewFrame;

            // Folders get only edit and remove: every entry, including the screen entries and
            // separator, is collapsed first, then those two are shown. Any other frame shows every
            // entry.
            if (this.targetItem.ViewFrame is FolderViewFrame)
            {
                this.SetMenuItemVisibility(Visibility.Collapsed);
                this.editMenuItem.Visibility = Visibility.Visible;
                this.removeMenuItem.Visibility = Visibility.Visible;
            }
            else
            {
                this.SetMenuItemVisibility(Visibility.Visible);
            }
        }

        private void SetMenuItemVisibility(Visibility visibility)
        {
            // Cast requires every item to be a FrameworkElement; MenuItem and Separator are, but
            // any other item type added to the menu would throw here.
            foreach (var item in this.AssociatedObject.ContextMenu.Items.Cast<FrameworkElement>())
            {
                item.Visibility = visibility;
            }
        }

        private void OpenViewOnScreen(object param)
        {
            var toScreen = param as Screen;

            // A parameter that is not a Screen, or a missing target or layout item, returns
            // quietly instead of throwing.
            if (toScreen == null || this.targetItem?.LayoutItem == null)
            {
                return;
            }

            this.openTabService.OpenViewInScreen(toScreen, this.targetItem.LayoutItem);
        }
    }
}
