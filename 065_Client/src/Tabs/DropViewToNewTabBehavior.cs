/*
 * Turns a drop of navigation items (not tabs) on a tab strip into a new navigation tab whose
 * starting content comes from the dropped items. A single item sets either an initial camera or an
 * initial layout item. Several items are combined by ViewFrameCreator. A single folder, or a
 * combination that yields nothing, ends the drop as handled without a tab. The new tab is added
 * through the tab service and then placed at the end of the strip that received the drop.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Views;
using Client.Views.Data;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;

namespace Client.Tabs;

internal class DropViewToNewTabBehavior : BehaviorBase<TabControl>
{
    private readonly ITabService tabService;
    private readonly Func<Client.Views.Tab.NavigationTabViewModel> navigationTabViewProvider;
    public DropViewToNewTabBehavior()
    {
        tabService = ServiceResolver.Resolve<ITabService>();
        navigationTabViewProvider = ServiceResolver.Resolve<Func<Client.Views.Tab.NavigationTabViewModel>>();
    }

    protected override void Initialize()
    {
        base.Initialize();
        AssociatedObject.Drop += OnDrop;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        AssociatedObject.Drop -= OnDrop;
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        if (e.Source is null)
        {
            return;
        }

        // We don't handle tab drop
        if (e.TryGetTab(out var _))
        {
            return;
        }

        // Without navigation items the event is left unhandled for other handlers.
        if (!e.TryGetNavigationItems(out var items))
        {
            return;
        }

        var sourceTabNavigationViewModel = (e.Source as FrameworkElement)?.DataContext as TabNavigationViewModel;

        if(sourceTabNavigationViewModel is null)
        {
            return;
        }

        // A fresh view model is made for each drop; it is only added to the service further down,
        // so every earlier return discards it.
        var navigationTab = navigationTabViewProvider.Invoke();

        if(items.Count == 1)
        {
            var layoutItem = items.First().LayoutItem;

            switch (layoutItem.ViewFrame)
            {
                // A folder can't open in a tab: the drop is marked handled so nothing else
                // processes it, and no tab is made.
                case FolderViewFrame:
                    e.Handled = true;
                    return;
                // Only a camera frame without an Id starts the tab on that camera; one with an Id
                // falls to default and becomes the initial layout item.
                case CameraViewFrame cameraViewFrame when !layoutItem.Id.HasValue:
                    navigationTab.NavigationConfiguration.InitialCamera = cameraViewFrame.Camera;
                    break;
                default:
                    navigationTab.NavigationConfiguration.InitialLayoutItem = layoutItem;
                    break;
            }
        }
        else if(items.Any())
        {
            var layoutItem = ViewFrameCreator.CreateLayoutItemFromItems(items);
            if (layoutItem is not null)
            {
                navigationTab.NavigationConfiguration.InitialLayoutItem = layoutItem;
            }
            else
            {
                e.Handled = true;
                return;
            }

        }

        // It is added to the selected tab's group, then moved after the drop strip's last tab, or
        // into the drop strip's group when it has no tabs; that group may be another one.
        tabService.AddTab(navigationTab, tabService.SelectedTab.TabGroupId, true);
        if (sourceTabNavigationViewModel.Tabs.Any())
        {
            // The false flag places the new tab after the strip's last tab.
            tabService.MoveTab(navigationTab, sourceTabNavigationViewModel.Tabs.Last(), false);
        }
        else
        {
            tabService.MoveTab(navigationTab, sourceTabNavigationViewModel.TabGroupId);
        }

        e.Handled = true;
    }
}
