/*
 * Builds the context menu entries for a view frame or item shown on the map. CreateMenuItems first
 * checks, on the UI thread, that the application window is on a screen and that the item is not an
 * aux device. If so, it adds a navigate entry, a full-screen entry when that applies, and one
 * "show on" entry per screen not already showing the item. It then adds decoder entries and, for
 * cameras, a show-recordings entry. Each entry wraps a RelayCommand bound to one of the Execute
 * methods below.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Client.LiveView.Views.Data;
using System.Windows.Input;
using Client.Common.RubicDecoder;
using Client.Common.UI;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.CustomToolTip;
using Client.LiveView.Views.MapItems;
using Telvonex.UI.Mvvm;
using Client.LiveView.FullScreen;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Properties;
using CA.Core.Properties;
using Telvonex.UI;
using Telvonex.UI.UIDispatcher;
using Client.Tabs.FullScreen;
using MenuItemViewModel = Client.LiveView.Views.UI.MenuItemViewModel;
using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;

namespace Client.LiveView.Views.Private.UI
{
    /// <summary>
    /// Class for managing the context menu that is common to items rendered on the map.
    /// </summary>
    public class MapItemContextMenuService : IMapItemContextMenuService
    {
        private readonly IScreenService screenService;
        private readonly IFullScreenService fullScreenService;
        private readonly IDecoderService decoderService;
        private readonly IDispatcherService dispatcherService;
        private readonly IMonitorService monitorService;
        private readonly ICommand quickSearchCommand;
        /// <summary>
        /// Set by each CreateMenuItems call. The decoder and quick-search commands read it when
        /// they run, not when they are built, so they act on the frame passed most recently.
        /// </summary>
        private IViewFrameViewModel viewFrameViewModel;

        public MapItemContextMenuService(
            IMonitorService monitorService,
            IScreenService screenService,
            IFullScreenService fullScreenService,
            IDecoderService decoderService,
            Func<QuickSearchCommand> quickSearchCommandProvider,
            IDispatcherService dispatcherService)
        {
            this.monitorService = monitorService;
            this.screenService = screenService;
            this.fullScreenService = fullScreenService;
            this.decoderService = decoderService;
            this.dispatcherService = dispatcherService;
            // The quick-search command is taken from the provider once and reused for every menu
            // built by this instance.
            this.quickSearchCommand = quickSearchCommandProvider();
        }

        public IList<MenuItemViewModel> CreateMenuItems(IViewFrameViewModel viewFrameViewModel)
        {
            this.viewFrameViewModel = viewFrameViewModel;
            IList<MenuItemViewModel> menuItems = new List<MenuItemViewModel>();
            // The menu list is filled inside this UI-thread callback. The bool it returns tells
            // the caller whether a screen was found.
            var foundScreen = this.dispatcherService.DispatchOnUIThread(() =>
            {
                var currentScreen = this.screenService.FromApplicationWindow();
                // Returning false here, before anything is added, makes CreateMenuItems hand back
                // an empty list.
                if (currentScreen == null || viewFrameViewModel is AuxDeviceMapItemViewModel)
                {
                    // no screen - don't know what to do any options
                    // An aux device doesn't have an actual connected screen.
                    return false;
                }

                // Allow navigation for all view frame controls.
                menuItems.Add(CreateNavigateMenuItem(viewFrameViewModel));

                // Full screen is offered only when the item is on the window's current screen and
                // full-screen mode is not already active.
                if (this.screenService.IsOnScreen(viewFrameViewModel, currentScreen) && !this.fullScreenService.IsFullScreenMode)
                {
                    ICommand command = new RelayCommand(this.ExecuteShowInFullScreen);
                    string menuHeader = Resources.FullScreen_Show;

                    MenuItemViewModel showInFullScreenMenuItemViewModel = new MenuItemViewModel(menuHeader, command, viewFrameViewModel);
                    menuItems.Add(showInFullScreenMenuItemViewModel);
                }

                // Skip going to a screen if an item is already there.
                foreach (Screen screen in this.screenService.Screens)
                {
                    // Screens already showing the item are skipped. The header shows Index + 1, so
                    // the screen with Index 0 appears as 1.
                    if (!this.screenService.IsOnScreen(viewFrameViewModel, screen))
                    {
                        string screenMenuHeader = string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ViewGroupsControl_ShowOn,
                            screen.Index + 1);

                        ICommand showOnScreenCommand = new RelayCommand(this.ExecuteShowOnScreen);
                        ShowOnScreenCommandParameter showOnScreenCommandParameter = new ShowOnScreenCommandParameter(viewFrameViewModel, screen);

                        MenuItemViewModel menuItemToAdd = new MenuItemViewModel(screenMenuHeader, showOnScreenCommand, showOnScreenCommandParameter)
                        {
                            ToolTip = new ScreenToolTip(screen)
                        };

                        menuItems.Add(menuItemToAdd);
                    }
                }

                return true;
            });

            // Without a screen the list is still empty, so decoder and quick-search entries are
            // never offered.
            if (!foundScreen)
            {
                return menuItems;
            }

            // For decoders we accept inactive, even though that is not what is displayed on the Monitors.
            if (this.decoderService.IsViewDecodable(CachedViewFrames.Find(viewFrameViewModel.ViewFrame)))
            {
                // Only decoders on the view frame's own server are asked for. Each one becomes a
                // separate entry.
                var decoderMenuItems = this.CreateDecoderMenuItems(this.decoderService.GetDecoders(new[] { viewFrameViewModel.ViewFrame.ServerId }));
                foreach (var decoderMenuItem in decoderMenuItems)
                {
                    menuItems.Add(decoderMenuItem);
                }
            }

            if (viewFrameViewModel is CameraMapItemViewModel)
            {
                // Added last, so for a camera the show-recordings entry ends the menu.
                menuItems.Add(this.CreateQuickSearchMenuItem());
            }

            return menuItems;
        }

        /// <summary>
        /// Builds the whole menu just to test for entries, including the UI-thread dispatch and
        /// decoder queries. It also replaces the stored view frame.
        /// </summary>
        public bool HasItems(IViewFrameViewModel viewFrameViewModel)
        {
            return this.CreateMenuItems(viewFrameViewModel).Any();
        }

        /// <summary>
        /// Select is lazy, so IsEnabled and ToolTip are computed when the result is enumerated. The
        /// caller's foreach does this right away.
        /// </summary>
        private IEnumerable<MenuItemViewModel> CreateDecoderMenuItems(IEnumerable<DecoderModel> decoders)
        {
            return decoders.Select(decoder =>
            {
                // On click, the command starts presenting the frames on that decoder and does not
                // wait for the task.
                return new MenuItemViewModel(
                    Resources.Decoder_ShowOn.FormatUI(decoder.Name),
                    new RelayCommand(() => this.decoderService.PresentViewFramesAsync(decoder, CachedViewFrames.FindAll(this.viewFrameViewModel.ViewFrame)).FailOnFaulted()),
                    decoder)
                {
                    IsEnabled = this.decoderService.OkToDecodeViews(decoder, CachedViewFrames.FindAll(this.viewFrameViewModel?.ViewFrame)),
                    ToolTip = this.decoderService.GetDecoderTooltip(decoder, CachedViewFrames.FindAll(this.viewFrameViewModel?.ViewFrame))
                };
            });
        }

        /// <summary>
        /// Uses only its argument, so it can be static. This entry is always added and is flagged
        /// as the default one.
        /// </summary>
        private static MenuItemViewModel CreateNavigateMenuItem(IViewFrameViewModel viewFrameViewModel)
        {
            ICommand command = new RelayCommand(ExecuteNavigate);
            string menuHeader = Resources.Views_Navigate;

            return new MenuItemViewModel(
                menuHeader,
                command,
                viewFrameViewModel,
                isDefault: true);
        }

        private MenuItemViewModel CreateQuickSearchMenuItem()
        {
            var viewModel = this.viewFrameViewModel as CameraMapItemViewModel;

            // The camera view model passed here becomes the parameter that ExecuteQuickSearch
            // receives.
            return new MenuItemViewModel(
                    Resources.Views_ShowRecordings,
                    new RelayCommand(this.ExecuteQuickSearch, this.CanExecuteQuickSearch),
                    viewModel);
        }

        /// <summary>
        /// Ignores the parameter and checks the stored frame instead. It is true only for a camera
        /// whose ViewFrame the shared quick-search command accepts.
        /// </summary>
        private bool CanExecuteQuickSearch(object parameter)
        {
            var viewModel = this.viewFrameViewModel as CameraMapItemViewModel;

            return viewModel != null && this.quickSearchCommand.CanExecute(viewModel.ViewFrame);
        }

        /// <summary>
        /// The cast expects the CameraMapItemViewModel set as this entry's parameter.
        /// </summary>
        private void ExecuteQuickSearch(object parameter)
        {
            var viewModel = (CameraMapItemViewModel)parameter;

            this.quickSearchCommand.Execute(viewModel.ViewFrame);
        }

        private static void ExecuteNavigate(object viewFrameViewModel)
        {
            ((IViewFrameViewModel)viewFrameViewModel).Navigate();
        }

        /// <summary>
        /// The frame is navigated to first, because OpenFullScreen takes no frame argument.
        /// </summary>
        private void ExecuteShowInFullScreen(object viewFrameViewModel)
        {
            ((IViewFrameViewModel)viewFrameViewModel).Navigate();

            this.fullScreenService.OpenFullScreen();
        }

        /// <summary>
        /// A RelayCommand carries a single argument, so the frame and target screen arrive bundled.
        /// The monitor service gets the frame's layout item, not its view model.
        /// </summary>
        private void ExecuteShowOnScreen(object showOnScreenCommandParameter)
        {
            var parameter = (ShowOnScreenCommandParameter)showOnScreenCommandParameter;
            this.monitorService.Navigate(parameter.ViewFrameViewModel.LayoutItem, parameter.Screen);
        }
    }
}
