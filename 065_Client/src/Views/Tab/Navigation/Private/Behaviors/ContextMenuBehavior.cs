/*
 * Rebuilds a navigation list's context menu each time it is about to open, based on the navigation
 * item under the pointer. The menu has up to three groups, with a separator between groups that
 * are present. The first group shows the item on each available screen, in a new window, or on a
 * decoder. The second adds new views of several kinds, and the third edits or removes the item.
 * Every command acts on the target items that the NavigationViewModel in the DataContext resolves
 * from the clicked item. The add and edit groups appear only with the CanEditViews permission, and
 * only for entries whose command can currently execute.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using CA.Core.Properties;

using Client.Common.Cache.Permission;
using Client.Common.Decoder;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Properties;
using Client.Tabs;
using Client.Views.Data;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

using MenuItem = System.Windows.Controls.MenuItem;

namespace Client.Views.Tab.Navigation.Private.Behaviors
{
    public class ContextMenuBehavior : BehaviorBase<FrameworkElement>
    {
        private readonly IMoveTabService moveTabService;
        private readonly IOpenTabService openTabService;

        private readonly IDecoderService decoderService;
        private readonly IUserPermissionsCacheService permissionCacheService;

        /// <summary>
        /// The constructor takes no parameters, so each service is pulled from ServiceResolver when
        /// the behavior is created.
        /// </summary>
        public ContextMenuBehavior()
        {
            moveTabService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IMoveTabService>();
            openTabService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IOpenTabService>();
            decoderService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IDecoderService>();
            permissionCacheService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IUserPermissionsCacheService>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // An existing menu is kept. A new one is created only when none is set, because
            // UpdateContextMenuItems refills the menu's Items and does nothing when ContextMenu is
            // null.
            if (AssociatedObject.ContextMenu == null)
            {
                AssociatedObject.ContextMenu = new ContextMenu();
                AssociatedObject.ContextMenu.SetTelemetryName("_");
            }

            // The handler is detached again in Uninitialize, so a detached behavior no longer
            // rebuilds the menu.
            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
        }

        /// <summary>
        /// All three groups are built before any are added, so separators can go only between
        /// non-empty groups. Example: without CanEditViews both later lists are empty, so the menu
        /// holds only the navigation entries and no separator.
        /// </summary>
        private void UpdateContextMenuItems(NavigationItem targetItem, CancellationToken ct)
        {
            if (AssociatedObject?.ContextMenu == null)
                return;

            // Clearing first stops entries from the previous opening from piling up.
            AssociatedObject.ContextMenu.Items.Clear();

            IReadOnlyList<MenuItem> navigationItems = CreateNavigationItems(targetItem, ct);
            IReadOnlyList<MenuItem> addViewMenuItems = CreateAddViewMenuItems(targetItem);
            IReadOnlyList<MenuItem> editRemoveMenuItems = CreateEditRemoveItems(targetItem);

            AddItems(navigationItems);

            if (navigationItems.Any() && addViewMenuItems.Any())
                AssociatedObject.ContextMenu.Items.Add(new Separator());

            AddItems(addViewMenuItems);

            // The second separator needs something above it and a non-empty edit group below it.
            if ((navigationItems.Any() || addViewMenuItems.Any()) && editRemoveMenuItems.Any())
                AssociatedObject.ContextMenu.Items.Add(new Separator());

            AddItems(editRemoveMenuItems);
        }

        /// <summary>
        /// Makes one entry per screen that the move-tab service reports, then the new-window entry.
        /// Decoder entries follow only when the clicked item's view frame is decodable. The screen
        /// and new-window entries are enabled only when some target is not a folder.
        /// </summary>
        private IReadOnlyList<MenuItem> CreateNavigationItems(NavigationItem targetItem, CancellationToken ct)
        {
            IReadOnlyList<Common.UI.Screen> screens = moveTabService.GetPossibleScreens(AssociatedObject);
            var toReturn = new List<MenuItem>();

            foreach (Common.UI.Screen screen in screens)
            {
                // Screen indexes are shown one-based, so the screen with Index 0 is labelled with
                // 1.
                var menuItem = new MenuItem
                {
                    Header = Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1),
                    Command = new RelayCommand(o => OpenViewOnScreen(screen, o), CanOpenViewOnScreen),
                    CommandParameter = targetItem,
                    ToolTip = new ScreenToolTip(screen)
                };
                menuItem.SetTelemetryName("Show on screen");

                toReturn.Add(menuItem);
            }

            var itemOpenInNewWindow = new MenuItem
            {
                Header = Resources.OpenInNewWindow,
                Command = new RelayCommand(OpenViewInNewWindow, CanOpenViewOnScreen),
                CommandParameter = targetItem
            };
            itemOpenInNewWindow.SetTelemetryName("Show in new window");
            toReturn.Add(itemOpenInNewWindow);

            IEnumerable<DecoderModel> decoders = new List<DecoderModel>();
            // A null target, such as a right-click on empty space, or a frame that is not
            // decodable ends the list after the new-window entry, so no decoder entries appear.
            if (targetItem?.ViewFrame != null && decoderService.IsViewDecodable(targetItem.ViewFrame, ct))
                decoders = GetDecoders(targetItem);
            else
                return toReturn;

            // Only the decoders that FilterDecodersWithAccess returns for the user's
            // CanManageSystem flag get an entry.
            foreach (DecoderModel decoder in decoderService.FilterDecodersWithAccess(permissionCacheService.TotalPermissions.CanManageSystem, decoders))
            {
                // The async command captures the same token that built the menu. When the menu
                // opens through OnContextMenuOpening, that token is CancellationToken.None.
                var menuItem = new MenuItem
                {
                    Header = Resources.Decoder_ShowOn.FormatUI(decoder.Name),
                    Command = new RelayCommandAsync(o => OpenOnDecoderAsync(decoder, o, ct), o => CanOpenOnDecoder(decoder, targetItem)),
                    CommandParameter = targetItem,
                    ToolTip = GetDecoderTooltip(decoder, targetItem)
                };
                menuItem.SetTelemetryName(UserInteractionTelemetryResources.ShowOnDecoder);
                // The tooltip stays visible on a disabled entry, so GetDecoderTooltip's text can
                // still be read for a decoder that cannot take the views.
                ToolTipService.SetShowOnDisabled(menuItem, true);
                toReturn.Add(menuItem);
            }

            return toReturn;
        }

        /// <summary>
        /// Returns an empty list when the DataContext is not a NavigationViewModel or the user
        /// lacks CanEditViews. Otherwise it makes one entry for each frame type (grid, sequence,
        /// camera, map, web page and folder), each bound to AddNavigationItem&lt;T&gt; for that
        /// type.
        /// </summary>
        private IReadOnlyList<MenuItem> CreateAddViewMenuItems(NavigationItem targetItem)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel dataContext || !permissionCacheService.TotalPermissions.CanEditViews)
                return new List<MenuItem>();

            var toReturn = new List<MenuItem>();
            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewGridView,
                Command = CreateAddViewCommand<GridViewFrame>(dataContext),
                CommandParameter = targetItem
            }, "New grid view"));

            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewSequenceView,
                Command = CreateAddViewCommand<SequenceViewFrame>(dataContext),
                CommandParameter = targetItem
            }, "New sequence view"));

            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewCameraView,
                Command = CreateAddViewCommand<CameraViewFrame>(dataContext),
                CommandParameter = targetItem
            }, "New camera view"));

            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewMapView,
                Command = CreateAddViewCommand<MapViewFrame>(dataContext),
                CommandParameter = targetItem
            }, "New map view"));

            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewWebPageView,
                Command = CreateAddViewCommand<WebpageViewFrame>(dataContext),
                CommandParameter = targetItem
            }, "New web page view"));

            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewGroupView,
                Command = CreateAddViewCommand<GroupViewFrame>(dataContext),
                CommandParameter = targetItem
            }, "New folder"));

            // Entries whose command cannot execute for the clicked item are left out instead of
            // shown disabled. CanExecute is checked once here, when the menu is built.
            return toReturn.Where(i => i.Command.CanExecute(i.CommandParameter)).ToList();
        }

        /// <summary>
        /// Reuses the view model's own EditCommand and RemoveCommand, under the same permission
        /// gate as the add group.
        /// </summary>
        private IReadOnlyList<MenuItem> CreateEditRemoveItems(NavigationItem targetItem)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel dataContext || !permissionCacheService.TotalPermissions.CanEditViews)
                return new List<MenuItem>();

            var toReturn = new List<MenuItem>();
            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.Views_Edit_View,
                Command = dataContext.EditCommand,
                CommandParameter = targetItem
            }, "Edit view"));

            toReturn.Add(CreateMenuItemWithTelemetryName(new MenuItem
            {
                Header = Resources.Views_Remove_View,
                Command = dataContext.RemoveCommand,
                CommandParameter = targetItem
            }, "Remove view"));

            // Automation ids are set by index before filtering, while both entries are still at
            // positions 0 and 1.
            AutomationProperties.SetAutomationId(toReturn[0], "edit");
            AutomationProperties.SetAutomationId(toReturn[1], "remove");

            return toReturn.Where(i => i.Command.CanExecute(i.CommandParameter)).ToList();
        }

        /// <summary>
        /// Uses null-conditional access, so items are silently dropped if the associated object or
        /// its menu is gone.
        /// </summary>
        private void AddItems(IReadOnlyList<MenuItem> items)
        {
            foreach (MenuItem item in items)
                AssociatedObject?.ContextMenu?.Items.Add(item);
        }

        /// <summary>
        /// Enabled when at least one target resolved from the parameter is not a FolderViewFrame. A
        /// parameter that resolves to no items, or only to folders, disables the entry.
        /// </summary>
        private bool CanOpenViewOnScreen(object o)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel viewModel)
                return false;

            return viewModel.GetTargetItems(o).Any(i => i.ViewFrame is not FolderViewFrame);
        }

        /// <summary>
        /// Determines whether a decoder can accept a views.
        /// Note: Not checking for decoder access permission here
        /// because it yields in too long delay for retrieving its result.
        /// Thus, we check for it at <see cref="UpdateContextMenuItems(NavigationItem, CancellationToken)"/> to avoid showing decoders without proper access.
        /// </summary>
        private bool CanOpenOnDecoder(DecoderModel decoder, object o)
        {
            // Only a NavigationItem parameter is accepted. Targets without a view frame are left
            // out before the decoder service decides.
            if (AssociatedObject?.DataContext is not NavigationViewModel viewModel || decoder == null || o is not NavigationItem)
                return false;

            IEnumerable<ViewFrame> viewFrames = viewModel.GetTargetItems(o).Where(i => i.ViewFrame != null).Select(i => i.ViewFrame);
            return decoderService.OkToDecodeViews(decoder, viewFrames);
        }

        /// <summary>
        /// Sends the distinct ServerId values of the targets' view frames to the decoder service.
        /// Example: three targets, two on one server and one on another, send two ids. Returns null
        /// when there is no view model or no item.
        /// </summary>
        private IEnumerable<DecoderModel> GetDecoders(NavigationItem o)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel viewModel || o == null)
                return null;

            var viewFrameServerIds = viewModel.GetTargetItems(o)
                .Where(i => i.ViewFrame != null)
                .Select(i => i.ViewFrame)
                .Select(v => v.ServerId)
                .Distinct();

            return decoderService.GetDecoders(viewFrameServerIds);
        }

        /// <summary>
        /// Uses the same target frames as CanOpenOnDecoder, so the tooltip describes the same set
        /// that decides whether the entry is enabled.
        /// </summary>
        private string GetDecoderTooltip(DecoderModel decoder, object o)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel viewModel || decoder == null || o is not NavigationItem)
                return null;

            IEnumerable<ViewFrame> viewFrames = viewModel.GetTargetItems(o).Where(i => i.ViewFrame != null).Select(i => i.ViewFrame);
            return decoderService.GetDecoderTooltip(decoder, viewFrames);
        }

        /// <summary>
        /// Presents the frames of every resolved target, not only the clicked item, and skips
        /// targets without a frame.
        /// </summary>
        private async Task OpenOnDecoderAsync(DecoderModel decoder, object o, CancellationToken ct)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel viewModel || decoder == null || o is not NavigationItem)
                return;

            IReadOnlyList<NavigationItem> targetItems = viewModel.GetTargetItems(o);
            await decoderService.PresentViewFramesAsync(viewModel, decoder, targetItems.Where(i => i.ViewFrame != null).Select(i => i.ViewFrame), ct);
        }

        /// <summary>
        /// With exactly one target, a camera frame whose layout item has no Id opens as the bare
        /// camera, and anything else opens its own layout item. With several targets,
        /// ViewFrameCreator first merges them into one layout item.
        /// </summary>
        private void OpenViewOnScreen(Common.UI.Screen screen, object o)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel navigationViewModel)
                return;

            IReadOnlyList<NavigationItem> items = navigationViewModel.GetTargetItems(o);

            if (items.Count == 1)
            {
                LayoutItem layoutItem = items.Single().LayoutItem;
                if (layoutItem.ViewFrame is CameraViewFrame cameraViewFrame && layoutItem.Id == null)
                    openTabService.OpenCameraInScreen(screen, cameraViewFrame.Camera);
                else
                    openTabService.OpenViewInScreen(screen, layoutItem);
            }
            else
            {
                LayoutItem layoutItem = ViewFrameCreator.CreateLayoutItemFromItems(items);
                openTabService.OpenViewInScreen(screen, layoutItem);
            }
        }

        /// <summary>
        /// Follows the same single-item and multi-item rules as OpenViewOnScreen, but opens a new
        /// window instead of a chosen screen.
        /// </summary>
        private void OpenViewInNewWindow(object o)
        {
            if (AssociatedObject?.DataContext is not NavigationViewModel navigationViewModel)
                return;

            IReadOnlyList<NavigationItem> items = navigationViewModel.GetTargetItems(o);

            if (items.Count == 1)
            {
                LayoutItem layoutItem = items.Single().LayoutItem;
                if (layoutItem.ViewFrame is CameraViewFrame cameraViewFrame && layoutItem.Id == null)
                    openTabService.OpenCameraInNewWindow(cameraViewFrame.Camera);
                else
                    openTabService.OpenViewInNewWindow(layoutItem);
            }
            else
            {
                LayoutItem layoutItem = ViewFrameCreator.CreateLayoutItemFromItems(items);
                openTabService.OpenViewInNewWindow(layoutItem);
            }
        }

        /// <summary>
        /// Binds both execute and can-execute to the view model's generic methods for frame type T,
        /// which lets CreateAddViewMenuItems filter each entry by its own type.
        /// </summary>
        private static ICommand CreateAddViewCommand<T>(NavigationViewModel dataContext) where T : ViewFrame
        {
            return new RelayCommand(dataContext.AddNavigationItem<T>, dataContext.CanAddNavigationItems<T>);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The target is the DataContext of the element where the right-click started. Over
            // anything that is not an item it is null, and the menu is still rebuilt with whatever
            // entries accept a null target.
            var navigationItem = (e.OriginalSource as FrameworkElement)?.DataContext as NavigationItem;
            UpdateContextMenuItems(navigationItem, CancellationToken.None);
        }

        /// <summary>
        /// Returns the same instance, so the item can be created, tagged and added in a single
        /// expression.
        /// </summary>
        private MenuItem CreateMenuItemWithTelemetryName(MenuItem menuItem, string telemetryName)
        {
            menuItem.SetTelemetryName(telemetryName);
            return menuItem;
        }
    }
}
