/*
 * Builds and shows the context menu of a view navigation ListBox. When the behavior attaches and
 * whenever the list's DataContext changes, UpdateContextMenuItems rebuilds the whole menu from a
 * ViewNavigationViewModel. The menu holds one "show on" item per possible screen, one per decoder
 * that can show the clicked view, then the add-view items, edit and remove, with most of them
 * created collapsed and tracked in fields. On each opening, OnContextMenuOpening records the
 * clicked ViewItemModel in targetItem, rebuilds the menu and makes visible the group that fits the
 * click: add items for empty space or folders, and screen and decoder items for other views. The
 * screen and decoder commands then act on targetItem, so they depend on it having been set by the
 * most recent opening.
 */
namespace Client.Views.Navigation.Basic.Views.Behaviors
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Common.RubicDecoder;
    using Client.Common.UI;
    using Client.Common.UI.Controls.CustomToolTip;
    using Client.Tabs;
    using Client.Views.Data;
    using Client.Views.Navigation.Commands;
    using CA.Core.Properties;
    using Properties;

    /// <summary>
    /// Provides menu items for context menus in the view navigation list.
    /// Also provides all functionality of the context menu items.
    /// </summary>
    public class ContextMenuBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// Resolved once in the constructor: moveTabService supplies the possible screens,
        /// openTabService opens a view on a screen, and decoderService lists decoders and sends
        /// views to them.
        /// </summary>
        private readonly IMoveTabService moveTabService;
        private readonly IOpenTabService openTabService;
        private readonly IDecoderService decoderService;
        /// <summary>
        /// Shared command instances: every screen item reuses openViewOnScreenCommand and every
        /// decoder item reuses openOnDecoderCommand, with the target screen or decoder passed as
        /// CommandParameter.
        /// </summary>
        private readonly ICommand openViewOnScreenCommand;
        private readonly ICommand openOnDecoderCommand;
        /// <summary>
        /// Item groups are kept so OnContextMenuOpening can show one group without searching the
        /// menu; both lists are cleared and refilled on each rebuild, and screenItems also holds
        /// the decoder items.
        /// </summary>
        private readonly List<MenuItem> addViewMenuItems = new List<MenuItem>();
        private readonly List<MenuItem> screenItems = new List<MenuItem>();
        /// <summary>
        /// The separators are single instances reused across rebuilds; each rebuild clears the menu
        /// first, so each separator is added at most once per rebuild.
        /// </summary>
        private readonly Separator screenItemsSeparator = new Separator();
        private readonly Separator addViewSeparator = new Separator();
        private MenuItem removeMenuItem;
        private MenuItem editMenuItem;
        /// <summary>
        /// The view item under the pointer when the menu last opened, or null for empty space. The
        /// rebuild reads it to choose decoders, and both open commands read it to find the view to
        /// act on.
        /// </summary>
        private ViewItemModel targetItem;

        /// <inheritdoc />
        public ContextMenuBehavior()
        {
            this.moveTabService = ServiceResolver.Resolve<IMoveTabService>();
            this.openTabService = ServiceResolver.Resolve<IOpenTabService>();
            this.decoderService = ServiceResolver.Resolve<IDecoderService>();

            this.openViewOnScreenCommand = new RelayCommand(this.OpenViewOnScreen);
            this.openOnDecoderCommand = new RelayCommandAsync(this.OpenOnDecoderAsync);
            this.targetItem = null;
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();

            // Ensures a menu exists, so the rebuild below and later openings have a ContextMenu to
            // fill.
            if (this.AssociatedObject.ContextMenu == null)
            {
                this.AssociatedObject.ContextMenu = new ContextMenu();
            }

            this.AssociatedObject.ContextMenuOpening += this.OnContextMenuOpening;
            this.AssociatedObject.DataContextChanged += this.OnDataContextChanged;

            // Builds the menu for the current DataContext right away, because DataContextChanged
            // only reports later changes.
            this.UpdateContextMenuItems(this.AssociatedObject.DataContext as ViewNavigationViewModel);
        }

        /// <inheritdoc />
        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.AssociatedObject.ContextMenuOpening -= this.OnContextMenuOpening;
            this.AssociatedObject.DataContextChanged -= this.OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateContextMenuItems(e.NewValue as ViewNavigationViewModel);
        }

        /// <summary>
        /// Rebuilds the menu from scratch. Without a view model the menu stays empty. With one, the
        /// screen and decoder items and their separator come first, but only when at least one
        /// screen or decoder exists; the add-view items and their separator follow, then edit and
        /// remove.
        /// </summary>
        private void UpdateContextMenuItems(ViewNavigationViewModel datacontext)
        {
            if (this.AssociatedObject.ContextMenu == null)
            {
                return;
            }

            // Clearing the menu and both lists first stops items from earlier builds from piling
            // up, and keeps the lists from pointing at items that are no longer in the menu.
            this.AssociatedObject.ContextMenu.Items.Clear();
            this.screenItems.Clear();
            this.addViewMenuItems.Clear();

            if (datacontext == null)
            {
                return;
            }

            IReadOnlyList<Screen> screens = this.moveTabService.GetPossibleScreens(this.AssociatedObject);
            IEnumerable<DecoderModel> decoders = new List<DecoderModel>();

            // Decoders are looked up only for a clicked view whose frame the decoder service
            // reports as decodable, and only for that frame's ServerId. Otherwise the list stays
            // empty and no decoder items are made.
            if (this.targetItem?.ViewFrame != null)
            {
                if (this.decoderService.IsViewDecodable(this.targetItem?.ViewFrame))
                {
                    decoders = this.decoderService.GetDecoders(new[] { this.targetItem.ViewFrame.ServerId });
                }
            }

            if (screens.Any() || decoders.Any())
            {
                foreach (Screen screen in screens)
                {
                    // Headers number screens from one, so a Screen with Index 0 is shown as screen
                    // 1.
                    MenuItem menuItem = new MenuItem
                    {
                        Header = Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1),
                        Command = this.openViewOnScreenCommand,
                        Visibility = Visibility.Collapsed,
                        CommandParameter = screen,
                        ToolTip = new ScreenToolTip(screen)
                    };

                    this.screenItems.Add(menuItem);
                    this.AssociatedObject.ContextMenu.Items.Add(menuItem);
                }

                foreach (DecoderModel decoder in decoders)
                {
                    // IsEnabled comes from OkToDecodeView for the clicked frame, so a decoder that
                    // cannot take this view stays in the menu but is disabled.
                    MenuItem menuItem = new MenuItem
                    {
                        Header = Resources.Decoder_ShowOn.FormatUI(decoder.Name),
                        Command = this.openOnDecoderCommand,
                        CommandParameter = decoder,
                        ToolTip = this.decoderService.GetDecoderTooltip(decoder, new[] { this.targetItem?.ViewFrame }),
                        IsEnabled = this.decoderService.OkToDecodeView(decoder, this.targetItem.ViewFrame)
                    };
                    // Lets the decoder tooltip show even while the item is disabled.
                    ToolTipService.SetShowOnDisabled(menuItem, true);

                    this.screenItems.Add(menuItem);
                    this.AssociatedObject.ContextMenu.Items.Add(menuItem);
                }

                this.screenItemsSeparator.Visibility = Visibility.Collapsed;
                this.AssociatedObject.ContextMenu.Items.Add(this.screenItemsSeparator);
            }

            // Edit and remove take their commands from the view model by command type; the
            // LayoutItem they act on is assigned as CommandParameter when the menu opens.
            this.editMenuItem = new MenuItem
            {
                Header = Resources.Views_Edit_View,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(EditViewCommand))
            };
            // Automation ids give UI automation stable handles on the edit and remove items.
            AutomationProperties.SetAutomationId(this.editMenuItem, "edit");

            this.removeMenuItem = new MenuItem
            {
                Header = Resources.Views_Remove_View,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(RemoveViewCommand))
            };
            AutomationProperties.SetAutomationId(this.removeMenuItem, "remove");

            this.CreateAddViewMenuItems(datacontext);
            this.AssociatedObject.ContextMenu.Items.Add(this.editMenuItem);
            this.AssociatedObject.ContextMenu.Items.Add(this.removeMenuItem);
        }

        /// <summary>
        /// Adds six add-view items in a fixed order (grid, sequence, camera, map, webpage, group),
        /// each collapsed and with its command taken from the view model, followed by the add
        /// separator. Their CommandParameter, the parent frame, is set when the menu opens.
        /// </summary>
        private void CreateAddViewMenuItems(ViewNavigationViewModel datacontext)
        {
            if (this.AssociatedObject.ContextMenu == null)
            {
                return;
            }

            MenuItem addGridViewItem = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewGridView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddGridViewCommand))
            };
            this.addViewMenuItems.Add(addGridViewItem);
            this.AssociatedObject.ContextMenu.Items.Add(addGridViewItem);

            MenuItem addSequenceViewItem = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewSequenceView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddSequenceViewCommand))
            };
            this.addViewMenuItems.Add(addSequenceViewItem);
            this.AssociatedObject.ContextMenu.Items.Add(addSequenceViewItem);

            MenuItem addCameraViewItem = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewCameraView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddCameraViewCommand))
            };
            this.addViewMenuItems.Add(addCameraViewItem);
            this.AssociatedObject.ContextMenu.Items.Add(addCameraViewItem);

            MenuItem addMapViewItem = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewMapView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddMapViewCommand))
            };
            this.addViewMenuItems.Add(addMapViewItem);
            this.AssociatedObject.ContextMenu.Items.Add(addMapViewItem);

            MenuItem addWebpageViewItem = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewWebPageView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddWebpageViewCommand))
            };
            this.addViewMenuItems.Add(addWebpageViewItem);
            this.AssociatedObject.ContextMenu.Items.Add(addWebpageViewItem);

            MenuItem addGroupFolderItem = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewGroupView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddGroupViewCommand))
            };
            this.addViewMenuItems.Add(addGroupFolderItem);
            this.AssociatedObject.ContextMenu.Items.Add(addGroupFolderItem);

            this.addViewSeparator.Visibility = Visibility.Collapsed;
            this.AssociatedObject.ContextMenu.Items.Add(this.addViewSeparator);
        }

        /// <summary>
        /// Runs before the menu shows. Order matters here: targetItem is set before the rebuild so
        /// that decoder items are computed for the clicked view. The rebuild's add, edit, remove
        /// and screen items start collapsed, and the code below decides which of them become
        /// visible.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ViewNavigationViewModel datacontext = this.AssociatedObject?.DataContext as ViewNavigationViewModel;
            // Takes the DataContext of the element under the pointer; an element whose DataContext
            // is not a ViewItemModel, such as empty panel space, yields null.
            this.targetItem = (e.OriginalSource as FrameworkElement)?.DataContext as ViewItemModel;

            // Hide all menu items by default (even Open with...)
            this.SetMenuItemVisibility(Visibility.Collapsed);

            // Without a view model, the rebuild is skipped and the existing items stay collapsed.
            if (datacontext == null)
            {
                return;
            }

            this.UpdateContextMenuItems(datacontext);

            // Clicked on empty space in the navigation panel => Create new view
            if (this.targetItem == null)
            {
                // New views are placed in the selected folder's frame; when no folder is selected,
                // the commands receive null.
                foreach (MenuItem menuItem in this.addViewMenuItems)
                {
                    // Parent ViewItem is selected folder item
                    menuItem.CommandParameter = datacontext.SelectedFolder?.ViewFrame;
                    menuItem.Visibility = Visibility.Visible;
                }

                return;
            }

            // Do not enable edit/remove menu items if the context menu was opened on the root frame
            if (this.targetItem.ViewFrame is RootViewFrame == false)
            {
                // Prepare Remove View
                if (this.removeMenuItem != null)
                {
                    this.removeMenuItem.CommandParameter = this.targetItem.LayoutItem;
                    this.removeMenuItem.Visibility = Visibility.Visible;
                }

                // Prepare Edit View
                if (this.editMenuItem != null)
                {
                    this.editMenuItem.CommandParameter = this.targetItem.LayoutItem;
                    this.editMenuItem.Visibility = Visibility.Visible;
                }
            }

            // Clicked on a folder
            if (this.targetItem.ViewFrame is FolderViewFrame)
            {
                if (this.targetItem.ViewFrame is RootViewFrame == false)
                {
                    this.addViewSeparator.Visibility = Visibility.Visible;
                }

                // Prepare adding new items with parent frame
                foreach (MenuItem menuItem in this.addViewMenuItems)
                {
                    menuItem.CommandParameter = this.targetItem.ViewFrame;
                    menuItem.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Non-folder views show the screen and decoder items and their separator,
                // alongside edit and remove.
                this.screenItemsSeparator.Visibility = Visibility.Visible;

                foreach (MenuItem menuItem in this.screenItems)
                {
                    menuItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Applies one visibility to every entry in the menu; the cast requires each entry to be a
        /// FrameworkElement, which the MenuItem and Separator entries built here are.
        /// </summary>
        private void SetMenuItemVisibility(Visibility visibility)
        {
            if (this.AssociatedObject.ContextMenu == null)
            {
                return;
            }

            foreach (FrameworkElement element in this.AssociatedObject.ContextMenu.Items.Cast<FrameworkElement>())
            {
                element.Visibility = visibility;
            }
        }

        private void OpenViewOnScreen(object param)
        {
            // Ignores parameters that are not Screens, and openings where the clicked item had no
            // LayoutItem.
            if (!(param is Screen screen) || this.targetItem?.LayoutItem == null)
            {
                return;
            }

            this.openTabService.OpenViewInScreen(screen, this.targetItem.LayoutItem);
        }

        /// <summary>
        /// The parameter is cast directly, so it must be the DecoderModel set as CommandParameter
        /// when the item was built. The frame sent is the one from the item clicked at the last
        /// opening.
        /// </summary>
        private async Task OpenOnDecoderAsync(object parameter)
        {
            DecoderModel decoder = (DecoderModel)parameter;

            await this.decoderService.PresentViewFrameAsync(decoder, this.targetItem.ViewFrame);
        }
    }
}
