/*
 * Gives a camera list box a context menu for the item under the mouse: open the camera on one of
 * the possible screens, present it on a decoder of the camera's server, or edit it. Initialize
 * builds the menu with every item collapsed. Each ContextMenuOpening stores the clicked
 * CameraItemViewModel in targetItem, rebuilds the items for it and shows them. The commands read
 * targetItem only when they execute, so they act on the item the menu was last opened for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation.Commands;
using Client.Common;
using Client.Common.RubicDecoder;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.Properties;
using CA.Core.Properties;
using Client.Tabs;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Views.Navigation
{
    public class CameraItemContextMenuBehavior : BehaviorBase<ListBox>
    {
        private readonly IMoveTabService moveTabService;
        private readonly IOpenTabService openTabService;
        private readonly IDecoderService decoderService;

        private readonly ICommand openViewOnScreenCommand;
        private readonly ICommand openViewOnDecoderCommand;
        private readonly ICommand editCommand;

        private MenuItem editMenuItem;

        private CameraItemViewModel targetItem;

        public CameraItemContextMenuBehavior()
        {
            moveTabService = ServiceResolver.Resolve<IMoveTabService>();
            openTabService = ServiceResolver.Resolve<IOpenTabService>();
            decoderService = ServiceResolver.Resolve<IDecoderService>();
            var createEditCameraNameCommand = ServiceResolver.Resolve<System.Func<CommandOptions, EditCameraNameCommand>>();

            openViewOnScreenCommand  = new RelayCommand(OpenCameraOnScreen);
            openViewOnDecoderCommand = new RelayCommand(OpenCameraOnDecoder);

            // Created once with options bound to the main window; the camera to edit arrives later
            // as editMenuItem's CommandParameter.
            editCommand = createEditCameraNameCommand(CreateCommandOptions());

            targetItem = null;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // An existing menu object is kept, but its items are still cleared by
            // UpdateContextMenuItems.
            if (AssociatedObject.ContextMenu == null)
            {
                AssociatedObject.ContextMenu = new ContextMenu();
            }
            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            UpdateContextMenuItems();
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
        }

        /// <summary>
        /// Rebuilds the menu from scratch in this order: screen items, decoder items, an optional
        /// separator, then the edit item. Every item starts collapsed, and OnContextMenuOpening
        /// decides visibility.
        /// </summary>
        private void UpdateContextMenuItems()
        {
            AssociatedObject.ContextMenu.Items.Clear();

            var screens = moveTabService.GetPossibleScreens(AssociatedObject);

            foreach (Screen screen in screens)
            {
                // Screen indices are zero-based, so screen.Index 0 is labelled as screen 1.
                AssociatedObject.ContextMenu.Items.Add(new MenuItem
                {
                    Header = Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1),
                    Command = openViewOnScreenCommand,
                    Visibility = Visibility.Collapsed,
                    CommandParameter = screen
                });
            }

            var targetCamera = targetItem?.Camera;

            var decoders = new List<DecoderModel>();
            // With no target, as during Initialize, no decoder items are built.
            if (targetCamera != null)
            {
                decoders.AddRange(decoderService.GetDecoders(new[] { targetCamera.ServerId }));
            }

            foreach (var decoder in decoders)
            {
                // Decoders that are unreachable or under maintenance stay listed but disabled;
                // ShowOnDisabled keeps their tooltip readable.
                var decoderMenuItem = new MenuItem
                {
                    Header = Resources.Decoder_ShowOn.FormatUI(decoder.Name),
                    Command = openViewOnDecoderCommand,
                    Visibility = Visibility.Collapsed,
                    CommandParameter = decoder,
                    ToolTip = decoderService.GetDecoderTooltip(decoder),
                    IsEnabled = decoder.NetworkStatus == NetworkStatus.Available && decoder.MaintenanceStatus == MaintenanceStatus.NoMaintenance
                };

                ToolTipService.SetShowOnDisabled(decoderMenuItem, true);

                AssociatedObject.ContextMenu.Items.Add(decoderMenuItem);
            }

            // The separator only divides screen and decoder items from the edit item, so it is
            // skipped when both lists are empty.
            if (screens.Count > 0 || decoders.Count > 0)
            {
                AssociatedObject.ContextMenu.Items.Add(new Separator { Visibility = Visibility.Collapsed });
            }

            // A new edit item replaces the old one on every rebuild, so its CommandParameter must
            // be set after this method runs.
            editMenuItem = new MenuItem
            {
                Header = Resources.Views_Edit_View,
                Visibility = Visibility.Collapsed,
                Command = editCommand
            };
            AssociatedObject.ContextMenu.Items.Add(editMenuItem);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Taken from the DataContext of the element actually clicked. Clicking a non-camera
            // element collapses every item and leaves targetItem null, so the commands do nothing.
            targetItem = (e.OriginalSource as FrameworkElement)?.DataContext as CameraItemViewModel;
            if (targetItem == null)
            {
                SetMenuItemVisibility(Visibility.Collapsed);
                return;
            }

            UpdateContextMenuItems();

            editMenuItem.CommandParameter = targetItem.Camera;
            SetMenuItemVisibility(Visibility.Visible);
        }

        private void SetMenuItemVisibility(Visibility visibility)
        {
            // Every item UpdateContextMenuItems adds is a MenuItem or a Separator, both
            // FrameworkElements, so the cast holds for them.
            foreach (var menuItem in AssociatedObject.ContextMenu.Items.Cast<FrameworkElement>())
            {
                menuItem.Visibility = visibility;
            }
        }

        private void OpenCameraOnScreen(object param)
        {
            var screen = param as Screen;
            // Guards against a wrong parameter type and against a menu that was opened without a
            // camera target.
            if (screen == null ||
                targetItem?.Camera == null)
            {
                return;
            }

            openTabService.OpenCameraInScreen(screen, targetItem.Camera);
        }

        private void OpenCameraOnDecoder(object param)
        {
            var decoder = param as DecoderModel;
            if (decoder == null ||
                targetItem?.Camera == null)
            {
                return;
            }

            var viewFrame = new CameraViewFrame(false)
            {
                Camera = targetItem.Camera
            };

            decoderService.PresentViewFrame(decoder, viewFrame);
        }

        private static CommandOptions CreateCommandOptions()
        {
            // Application.Current is null outside a running WPF application, and then the options
            // get a null window.
            var mainWindow = System.Windows.Application.Current?.MainWindow;
            var options = new CommandOptions(mainWindow);
            return options;
        }
    }
}
