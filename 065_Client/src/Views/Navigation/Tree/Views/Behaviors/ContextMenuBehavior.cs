/*
 * Adds a view-tree context menu whose entries depend on the tree item under the pointer. The menu
 * is rebuilt whenever the data context changes and again each time it opens, after the pointed-at
 * item is captured in targetItem. Each entry starts collapsed, and the opening handler then shows
 * the set that fits the target: add-view entries for empty space or folders, edit and remove for
 * non-root items, and screen and decoder entries for other views. The two commands later read the
 * same targetItem, so they act on the item the menu was opened for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Common.RubicDecoder;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Tabs;
using Client.Views.Data;
using Client.Views.Navigation.Commands;

namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    public class ContextMenuBehavior : BehaviorBase<TreeView>
    {
        /// <summary>
        /// Kept so the opening handler can point the add-view entries at a parent frame and reveal
        /// them.
        /// </summary>
        private readonly List<MenuItem> addViewMenuItems = new List<MenuItem>();
        /// <summary>
        /// Holds both the screen entries and the decoder entries, so that they are revealed
        /// together for non-folder views.
        /// </summary>
        private readonly List<MenuItem> screenItems = new List<MenuItem>();
        /// <summary>
        /// The two separators are single instances that are re-added to the menu after every clear
        /// instead of being created again.
        /// </summary>
        private readonly Separator screenItemsSeparator = new Separator();
        private readonly Separator addViewSeparator = new Separator();
        private readonly IMoveTabService moveTabService;
        private readonly IOpenTabService openTabService;
        private readonly IDecoderService decoderService;
        private readonly ICommand openViewOnScreenCommand;
        private readonly ICommand openOnDecoderCommand;

        private MenuItem removeMenuItem;
        private MenuItem editMenuItem;
        /// <summary>
        /// Set only when the menu opens; UpdateContextMenuItems reads it to list decoders, and both
        /// commands read it later when they run.
        /// </summary>
        private ViewItemModel targetItem;

        public ContextMenuBehavior()
        {
            moveTabService = ServiceResolver.Resolve<IMoveTabService>();
            openTabService = ServiceResolver.Resolve<IOpenTabService>();
            decoderService = ServiceResolver.Resolve<IDecoderService>();
            openViewOnScreenCommand = new RelayCommand(OpenViewOnScreen);
            openOnDecoderCommand = new RelayCommandAsync(OpenOnDecoderAsync);
            targetItem = null;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Later code adds to ContextMenu.Items without checking, so a menu must exist before
            // the first rebuild.
            if (AssociatedObject.ContextMenu == null)
            {
                AssociatedObject.ContextMenu = new ContextMenu();
            }
            
            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            AssociatedObject.DataContextChanged += OnDataContextChanged;

            // targetItem is still null at this point, so the first build never includes decoder
            // entries.
            UpdateContextMenuItems(AssociatedObject.DataContext as ViewNavigationViewModel);
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateContextMenuItems(e.NewValue as ViewNavigationViewModel);
        }

        private void UpdateContextMenuItems(ViewNavigationViewModel datacontext)
        {
            // Clears screenItems along with the menu so that stale screen or decoder entries are
            // never revealed. addViewMenuItems is filled separately by CreateAddViewMenuItems.
            AssociatedObject.ContextMenu.Items.Clear();
            screenItems.Clear();

            if (datacontext == null)
            {
                return;
            }

            var screens = moveTabService.GetPossibleScreens(AssociatedObject);
            // Starts as an empty list so that decoders.Any() below works when no decoder applies.
            IEnumerable<DecoderModel> decoders = new List<DecoderModel>();
            if (targetItem?.ViewFrame != null)
            {
                if (decoderService.IsViewDecodable(targetItem?.ViewFrame))
                {
                    decoders = decoderService.GetDecoders(new[] { targetItem.ViewFrame.ServerId });
                }
            }
            // The screen separator is added only when at least one screen or decoder entry exists.
            if (screens.Any() || decoders.Any())
            {
                foreach (var screen in screens)
                {
                    var screenItem = new MenuItem
                    {
                        Header = Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1),
                        Command = openViewOnScreenCommand,
                        Visibility = Visibility.Collapsed,
                        CommandParameter = screen,
                        ToolTip = new ScreenToolTip(screen)
                    };

                    screenItems.Add(screenItem);
                    AssociatedObject.ContextMenu.Items.Add(screenItem);
                }

                foreach (DecoderModel decoder in decoders)
                {
                    var screenItem = new MenuItem
                    {
                        Header = Resources.Decoder_ShowOn.FormatUI(decoder.Name),
                        Command = openOnDecoderCommand,
                        CommandParameter = decoder,
                        ToolTip = decoderService.GetDecoderTooltip(decoder, new[] { targetItem?.ViewFrame }),
                        IsEnabled = decoderService.OkToDecodeView(decoder, targetItem?.ViewFrame)
                    };

                    // Decoder entries can be disabled by OkToDecodeView, and this keeps their
                    // tooltip visible so it still appears on a disabled entry.
                    ToolTipService.SetShowOnDisabled(screenItem, true);

                    screenItems.Add(screenItem);
                    AssociatedObject.ContextMenu.Items.Add(screenItem);
                }

                screenItemsSeparator.Visibility = Visibility.Collapsed;
                AssociatedObject.ContextMenu.Items.Add(screenItemsSeparator);
            }

            // Edit and remove are created anew on each rebuild with commands taken from the view
            // model. They are added last, after the add-view entries and their separator.
            editMenuItem = new MenuItem
            {
                Header = Resources.Views_Edit_View,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(EditViewCommand)),
            };
            AutomationProperties.SetAutomationId(editMenuItem, "edit");

            removeMenuItem = new MenuItem
            {
                Header = Resources.Views_Remove_View,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(RemoveViewCommand))
            };

            AutomationProperties.SetAutomationId(removeMenuItem, "remove");

            CreateAddViewMenuItems(datacontext);

            AssociatedObject.ContextMenu.Items.Add(editMenuItem);
            AssociatedObject.ContextMenu.Items.Add(removeMenuItem);

        }

        private void CreateAddViewMenuItems(ViewNavigationViewModel datacontext)
        {
            var item = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewGridView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddGridViewCommand))
            };

            addViewMenuItems.Add(item);
            AssociatedObject.ContextMenu.Items.Add(item);

            item = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewSequenceView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddSequenceViewCommand))
            };

            addViewMenuItems.Add(item);
            AssociatedObject.ContextMenu.Items.Add(item);

            item = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewCameraView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddCameraViewCommand))
            };

            addViewMenuItems.Add(item);
            AssociatedObject.ContextMenu.Items.Add(item);

            item = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewMapView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddMapViewCommand))
            };

            addViewMenuItems.Add(item);
            AssociatedObject.ContextMenu.Items.Add(item);

            item = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewWebPageView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddWebpageViewCommand))
            };

            addViewMenuItems.Add(item);
            AssociatedObject.ContextMenu.Items.Add(item);

            item = new MenuItem
            {
                Header = Resources.AddViewMenuItem_NewGroupView,
                Visibility = Visibility.Collapsed,
                Command = datacontext.GetViewCommand(typeof(AddGroupViewCommand))
            };

            addViewMenuItems.Add(item);
            AssociatedObject.ContextMenu.Items.Add(item);

            addViewSeparator.Visibility = Visibility.Collapsed;
            AssociatedObject.ContextMenu.Items.Add(addViewSeparator);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as ViewNavigationViewModel;
            // When the menu is opened over empty space there is no item DataContext, so targetItem
            // becomes null.
            targetItem = (e.OriginalSource as FrameworkElement)?.DataContext as ViewItemModel;

            // Hides everything first, so a missing view model leaves a menu with no visible
            // entries.
            SetMenuItemVisibility(Visibility.Collapsed);

            if (viewModel == null)
            {
                return;
            }
            
            // The rebuild has to follow the assignment of targetItem, because the decoder entries
            // are computed from it.
            UpdateContextMenuItems(viewModel);

            // Empty space: every add-view entry creates its view under the root frame.
            if (targetItem == null)
            {
                foreach (var item in addViewMenuItems)
                {
                    item.CommandParameter = viewModel.InternalRootItem.ViewFrame;
                    item.Visibility = Visibility.Visible;
                }
                return;
            }

            // The root item never gets edit or remove.
            if (!(targetItem.ViewFrame is RootViewFrame))
            {
                var selectedChildren = viewModel.InternalRootItem.GetMultiSelectedDescendents().Select(i => i.LayoutItem).ToList();
                removeMenuItem.Header = Resources.Views_Remove_View;
                // When the clicked item is part of a multi-selection, remove acts on the whole
                // selection and shows its size. For example, with three items selected, including
                // this one, " (3)" is appended to the header.
                if (selectedChildren.Count > 0 && selectedChildren.Contains(targetItem.LayoutItem))
                {
                    removeMenuItem.CommandParameter = selectedChildren;
                    removeMenuItem.Header += " (" + selectedChildren.Count + ")";
                }
                else
                {
                    removeMenuItem.CommandParameter = targetItem.LayoutItem;
                }
                
                editMenuItem.CommandParameter = targetItem.LayoutItem;

                editMenuItem.Visibility = Visibility.Visible;
                removeMenuItem.Visibility = Visibility.Visible;
            }

            if (targetItem.ViewFrame is FolderViewFrame)
            {
                // The add-view separator divides those entries from edit and remove, which stay
                // hidden for the root, so it is shown only for non-root folders.
                if (!(targetItem.ViewFrame is RootViewFrame))
                {
                    addViewSeparator.Visibility = Visibility.Visible;
                }
                foreach (var item in addViewMenuItems)
                {
                    item.CommandParameter = targetItem.ViewFrame;
                    item.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Views that are not folders get the screen and decoder entries, together with
                // their separator.
                screenItemsSeparator.Visibility = Visibility.Visible;
                foreach (var item in screenItems)
                {
                    item.Visibility = Visibility.Visible;
                }
            }
        }

        private void SetMenuItemVisibility(Visibility visibility)
        {
            // Each entry added by this behavior is a MenuItem or a Separator, and both are
            // FrameworkElements.
            foreach (var item in AssociatedObject.ContextMenu.Items.Cast<FrameworkElement>())
            {
                item.Visibility = visibility;
            }
        }

        /// <summary>
        /// Opens the captured target on the chosen screen. Any parameter that is not a Screen is
        /// ignored.
        /// </summary>
        private void OpenViewOnScreen(object param)
        {
            if (!(param is Screen screen))
                return;

            ViewNavigationViewModel vm = AssociatedObject.DataContext as ViewNavigationViewModel;

            List<ViewItemModel> selectedChildren = vm.InternalRootItem.GetMultiSelectedDescendents().ToList();
            // When the target is in the multi-selection, a single selected item opens as itself
            // and several are merged into one generated layout. When the target is outside the
            // selection, only its own layout item is opened.
            if (selectedChildren.Count > 0 && selectedChildren.Contains(targetItem))
            {
                if (selectedChildren.Count == 1)
                {
                    openTabService.OpenViewInScreen(screen, targetItem.LayoutItem);
                }
                else
                {
                    LayoutItem layout = ViewFrameCreator.CreateLayoutItemFromViews(selectedChildren);
                    openTabService.OpenViewInScreen(screen, layout);
                }
            }
            else
            {
                if (targetItem?.LayoutItem != null)
                {
                    openTabService.OpenViewInScreen(screen, targetItem.LayoutItem);
                }
            }
        }

        /// <summary>
        /// The parameter is always the DecoderModel bound to the entry, and the frame comes from
        /// the item captured when the menu opened.
        /// </summary>
        private async Task OpenOnDecoderAsync(object parameter)
        {
            var decoder = (DecoderModel)parameter;
            await decoderService.PresentViewFrameAsync(decoder, targetItem!.ViewFrame);
        }

    }
}
