/*
 * Builds the grid-edit context menu on demand for the associated element, whose DataContext is
 * expected to be an AddGridTabViewModel. When a menu opens, it finds the view under the click,
 * climbs to the view's ancestor directly under the tab's navigated view, flags it as having an
 * open menu and refills the bound MenuItems collection. The entries depend on the tab's hotspot
 * command states, and camera targets also get a quality submenu. Closing the menu or detaching the
 * behavior clears the flag on the stored target.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Data;

namespace Client.Views.Add.Grid.Private.Behaviors
{
    internal class ContextMenuBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Target from the most recent opening, kept so closing and detaching can reset its
        /// IsContextMenuOpen flag; it is not cleared on closing and is replaced at the next
        /// opening.
        /// </summary>
        private ViewBase targetItem;

        private static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register(
            nameof(MenuItems), typeof(ObservableCollection<MenuItemViewModel>), typeof(ContextMenuBehavior)
        );

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get => (ObservableCollection<MenuItemViewModel>)GetValue(MenuItemsProperty);
            set => SetValue(MenuItemsProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            AssociatedObject.ContextMenuClosing += OnContextMenuClosing;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
            AssociatedObject.ContextMenuClosing -= OnContextMenuClosing;

            // Only resets the flag if the target is still marked open, which covers detaching
            // while a menu is showing.
            if (targetItem?.IsContextMenuOpen ?? false)
            {
                targetItem.IsContextMenuOpen = false;
            }
        }

        private void UpdateContextMenuItems(ViewBase item)
        {
            // Without a target or a tab context, the menu is left empty.
            MenuItems.Clear();
            // MenuItems must already be set, since it is cleared and refilled in place rather than
            // replaced; clearing first keeps entries for an earlier target from showing.
            if (item == null || AssociatedObject?.DataContext is not AddGridTabViewModel tab)
            {
                return;
            }

            if (item is CameraViewModel)
            {
                MenuItems.Add(AddQualityMenuItems(item));
            }

            // The hotspot entries are chosen by command state: Set and Set dynamic if SetHotspot
            // can run, otherwise Remove if RemoveHotspot can run, otherwise Add and Add dynamic.
            // Each dynamic entry takes its enabled state from the matching non-dynamic command.
            if (tab.SetHotspotCommand.CanExecute(null))
            {
                MenuItems.Add(new MenuItemViewModel(Resources.AddGridTabViewModel_SetHotspot, UserInteractionTelemetryResources.SetHotspot, (o) => { tab.SetHotspotCommand.Execute(null); }, (o) => tab.SetHotspotCommand.CanExecute(null)));
                MenuItems.Add(new MenuItemViewModel(Resources.SetDynamicHotspot, UserInteractionTelemetryResources.SetDynamicHotspot, (o) => { tab.SetDynamicHotspotCommand.Execute(null); }, (o) => tab.SetHotspotCommand.CanExecute(null)));
            }
            else
            {
                if (tab.RemoveHotspotCommand.CanExecute(null))
                {
                    MenuItems.Add(new MenuItemViewModel(Resources.AddGridTabViewModel_RemoveHotspot, UserInteractionTelemetryResources.RemoveHotspot, (o) => { tab.RemoveHotspotCommand.Execute(null); }, (o) => tab.RemoveHotspotCommand.CanExecute(null)));
                }
                else
                {
                    MenuItems.Add(new MenuItemViewModel(Resources.AddGridTabViewModel_AddHotspot, UserInteractionTelemetryResources.AddHotspot, (o) => { tab.AddHotspotCommand.Execute(null); }, (o) => tab.AddHotspotCommand.CanExecute(null)));
                    MenuItems.Add(new MenuItemViewModel(Resources.AddDynamicHotspot, UserInteractionTelemetryResources.AddDynamicHotspot, (o) => { tab.AddDynamicHotspotCommand.Execute(null); }, (o) => tab.AddHotspotCommand.CanExecute(null)));
                }
            }

            // Remove view is appended last for every target, after the quality submenu and hotspot
            // entries.
            MenuItems.Add(new MenuItemViewModel(Resources.AddGridTabViewModel_RemoveView, UserInteractionTelemetryResources.RemoveView, (o) => { tab.DeleteCommand.Execute(null); }, (o) => tab.DeleteCommand.CanExecute(null)));
        }

        private static MenuItemViewModel AddQualityMenuItems(ViewBase item)
        {
            var subMenu = new MenuItemViewModel(Resources.Quality_Group, null);

            subMenu.Items.Add(CreateQualityMenuItem(item, Resources.Automatic, UserInteractionTelemetryResources.StreamingProfileAutomatic, WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Automatic));
            subMenu.Items.Add(CreateQualityMenuItem(item, Resources.Quality_High, UserInteractionTelemetryResources.StreamingProfileHigh, WindowsClientApi.Streaming.MediaStreaming.QualityLevel.High));
            subMenu.Items.Add(CreateQualityMenuItem(item, Resources.Quality_Medium, UserInteractionTelemetryResources.StreamingProfileMedium, WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Medium));
            subMenu.Items.Add(CreateQualityMenuItem(item, Resources.Quality_Low, UserInteractionTelemetryResources.StreamingProfileLow, WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Low));

            return subMenu;
        }

        private static MenuItemViewModel CreateQualityMenuItem(ViewBase item, string title, string telemetryName, WindowsClientApi.Streaming.MediaStreaming.QualityLevel quality)
        {
            // Selecting the entry forces this level on the view, and the check mark shows on the
            // entry whose level equals the layout item's current ForcedQuality.
            return new MenuItemViewModel(title, telemetryName, _ => StreamingProfileHelper.SetForcedQualityInEditView(item, quality))
            {
                IsCheckedFunc = () => item.LayoutItem.ForcedQuality == quality,
            };
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Outside an add-grid tab the handler returns early, leaving both the target and the
            // menu items unchanged.
            if (AssociatedObject?.DataContext is not AddGridTabViewModel addGridTab)
            {
                return;
            }

            // since context menu can be accessed from the grid, selected item might not be it, so we search actual target
            var item = DataBindingHelper.FindDataContextParent<ViewBase>(e.OriginalSource as FrameworkElement);
            // Climbs parents until the next parent is the navigated view or there is none. A click
            // on a nested element therefore resolves to the top-level child of the navigated view,
            // or to the outermost ancestor if that view is never reached.
            while (item?.Parent != null && item.Parent != addGridTab.NavigatedView)
            {
                item = item?.Parent;
            }

            targetItem = item;

            if (targetItem != null)
            {
                // The flag is set before the items are built, so the target is marked even when
                // the menu ends up empty.
                targetItem.IsContextMenuOpen = true;
            }

            UpdateContextMenuItems(targetItem);
        }

        private void OnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            // A null target means the last opening found no view, so there is no flag to reset.
            if (targetItem == null)
            {
                return;
            }

            targetItem.IsContextMenuOpen = false;
        }
    }
}
