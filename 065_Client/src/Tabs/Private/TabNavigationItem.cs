/*
 * View model for one tab header. It provides a close command and a context menu. The menu is
 * rebuilt each time it opens from the screens the move service offers, a move-to-new-window entry,
 * the tab's own header items and, when allowed, a close entry.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Properties;
using static CA.Core.Properties.ResourceStringExtensions;

namespace Client.Tabs.Private
{
    internal class TabNavigationItem : ViewModelBase, ITabNavigationItem
    {
        private readonly IMoveTabService moveTabService;

        public TabNavigationItem(IMoveTabService moveTabService, ITabService tabService, ITabViewModel tab)
        {
            this.moveTabService = moveTabService;

            TabViewModel = tab;
            MenuItems = new();

            // A tab can be closed when its group holds more than one tab or when it is outside the
            // main group. For example, the only tab of the main group cannot be closed, but the
            // only tab of another group can.
            CloseCommand = new RelayCommandAsync(() => tabService.RemoveTabAsync(TabViewModel, false), () => tabService.Tabs.Count(t => t.TabGroupId == TabViewModel.TabGroupId) > 1 || TabViewModel.TabGroupId != tabService.MainTabGroupId);
            ContextMenuOpeningCommand = new RelayCommand(OnContextMenuOpening);
        }

        public ICommand CloseCommand { get; }
        public ICommand ContextMenuOpeningCommand { get; }

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get => Get<ObservableCollection<MenuItemViewModel>>();
            set => Set(value);
        }

        public ITabViewModel TabViewModel
        {
            get => Get<ITabViewModel>();
            set => Set(value);
        }

        private void OnContextMenuOpening()
        {
            // Rebuilt on every opening so the menu reflects the current screens, header items and
            // close permission.
            MenuItems.Clear();

            var screens = moveTabService.GetPossibleScreens(this);
            if (screens.Any())
            {
                var menyItem = new MenuItemViewModel(Resources.TabNavigationItem_MoveTo);
                foreach (var screen in screens)
                {
                    // Screen labels are one-based, so a screen with Index 0 is labelled with the
                    // number 1.
                    menyItem.Items.Add(new MenuItemViewModel(
                        Resources.TabNavigationItem_Screen.FormatUI(screen.Index + 1),
                        Common.Telemetering.UserInteractionTelemetryResources.MoveToScreen,
                        _ => moveTabService.MoveTabTo(TabViewModel, screen),
                        null,
                        new Common.UI.Controls.CustomToolTip.ScreenToolTip(screen)));
                }

                MenuItems.Add(menyItem);
            }

            // Passing null as the screen is what this entry uses for moving the tab to a new
            // window, and the entry is always present.
            var moveToNewWindowItem = new MenuItemViewModel(Resources.OpenInNewWindow, Common.Telemetering.UserInteractionTelemetryResources.MoveToScreen, _ => moveTabService.MoveTabTo(TabViewModel, null));
            MenuItems.Add(moveToNewWindowItem);

            foreach (var item in TabViewModel.HeaderMenuItems)
            {
                MenuItems.Add(item);
            }

            // The close entry is added only if closing is allowed when the menu opens, and its
            // predicate checks again each time.
            if (CloseCommand.CanExecute(null))
            {
                MenuItems.Add(new MenuItemViewModel(Resources.Close, Common.Telemetering.UserInteractionTelemetryResources.Close, _ => CloseCommand.Execute(_), _ => CloseCommand.CanExecute(_)));
            }
        }
    }
}
