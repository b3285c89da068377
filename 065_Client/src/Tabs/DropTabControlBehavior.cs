using System.Windows;
using System.Windows.Controls;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using System.Linq;
using Client.Tabs.Private;

namespace Client.Tabs;

/// <summary>
/// Handles a tab dropped onto the tab strip and reorders it through ITabService, possibly into
/// another tab group.
/// </summary>
internal class DropTabControlBehavior : BehaviorBase<TabControl>
{
    private readonly ITabService tabService;

    public DropTabControlBehavior()
    {
        tabService = ServiceResolver.Resolve<ITabService>();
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

        // We don't handle view drop
        if (!e.TryGetTab(out var tab))
        {
            return;
        }

        var tabNavigationViewModel = (e.Source as FrameworkElement)?.DataContext as TabNavigationViewModel;
        var originTabNavigationItem = (e.OriginalSource as FrameworkElement)?.DataContext as ITabNavigationItem;
        // Needs either the strip's view model (drop on the strip) or a tab item under the pointer.
        if(tab is null || (tabNavigationViewModel is null && originTabNavigationItem is null))
        {
            return;
        }

        var tabs = tabService.Tabs.Where(t=>t.TabGroupId == tabService.MainTabGroupId).ToList();

        // When the dropped tab is the only tab of the main group, nothing moves, so that group
        // keeps it.
        if (tabs.Count() == 1 && tab.TabId == tabs.First().TabId)
        {
            return;
        }

        if (originTabNavigationItem?.TabViewModel is not null)
        {
            // We process the case when the tab is dropped on the exact tab item.
            var tabUi = (FrameworkElement)e.OriginalSource;
            var mousePosition = e.GetPosition(tabUi);
            var halfWidth = tabUi.ActualWidth / 2;
            // Left half of the target places the dropped tab before it, right half after it.
            var inFirstHalf = halfWidth > mousePosition.X;

            tabService.MoveTab(tab, originTabNavigationItem.TabViewModel, inFirstHalf);
        }
        else if(tabNavigationViewModel is not null && !tabNavigationViewModel.Tabs.Any())
        {
            // This also covers the case when there is no tab after navigation tab (and we drop it to the last position). 
            tabService.MoveTab(tab, tabNavigationViewModel.TabGroupId);
        }
        else if (tabNavigationViewModel is not null)
        {
            // We process the case when the tab is dropped on the navigation tab.
            tabService.MoveTab(tab, tabNavigationViewModel.Tabs.Last(), false);
        }

        // Handled is set only after a move; the early returns leave the event to other Drop
        // handlers.
        e.Handled = true;
    }
}
