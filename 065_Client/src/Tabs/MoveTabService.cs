/*
 * Moves a tab into the tab group of a window chosen by screen. A null screen opens a new window on
 * the application's screen. Otherwise, the group of a monitor already on that screen, or the main
 * group when the screen is the application's, receives the tab after its last tab. A screen with
 * neither gets a new monitor window. GetPossibleScreens lists the screens other than the one
 * showing a given view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Tabs.Monitor;

namespace Client.Tabs;

[SingleInstance]
internal class MoveTabService : IMoveTabService
{
    private readonly IScreenService screenService;
    private readonly IMonitorService monitorService;
    private readonly ITabService tabService;
    private readonly Func<Screen, bool, TabWindowModel> tabWindowModelProvider;

    public MoveTabService(IScreenService screenService, IMonitorService monitorService, ITabService tabService, Func<Screen, bool, TabWindowModel> tabWindowModelProvider)
    {
        this.screenService = screenService;
        this.monitorService = monitorService;
        this.tabService = tabService;
        this.tabWindowModelProvider = tabWindowModelProvider;
    }

    public void MoveTabTo(ITabViewModel toMove, Screen? screen)
    {
        var mainScreen = screenService.FromApplicationWindow();
        if (screen is null)
        {
            // With no screen, a new window model is made for the main screen with false, the tab
            // is moved into its group, and then the window is shown.
            var newWindowModel = tabWindowModelProvider.Invoke(mainScreen, false);
            tabService.MoveTab(toMove, newWindowModel.TabNavigationViewModel.TabGroupId);
            monitorService.ShowMonitor(newWindowModel);

            return;
        }

        // we find monitor with the same screen device name
        var monitor = monitorService.Monitors.FirstOrDefault(m => m.Screen.DeviceName == screen.DeviceName);

        // If model is not found and is different then main screen, we must create new monitor.
        var groupId = Guid.Empty;
        // Guid.Empty marks that neither a monitor on that screen nor the main screen matched.
        if (monitor is not null)
        {
            groupId = monitor.TabNavigationViewModel.TabGroupId;
        }
        else if(screen.DeviceName == mainScreen.DeviceName)
        { 
            groupId = tabService.MainTabGroupId;
        }

        if(groupId != Guid.Empty)
        {
            // LastOrDefault takes the group's last tab in tabService.Tabs order and the moved tab
            // goes after it; an empty group receives the tab directly by group id.
            var latestTab = tabService.Tabs.LastOrDefault(t => t.TabGroupId == groupId);

            if (latestTab is not null)
            {
                tabService.MoveTab(toMove, latestTab, false);
            }
            else
            {
                latestTab = toMove;
                tabService.MoveTab(latestTab, groupId);
            }

            return;
        }

        // Unlike the null-screen case, the provider gets the target screen and true.
        var newMonitor = tabWindowModelProvider.Invoke(screen, true);
        tabService.MoveTab(toMove, newMonitor.TabNavigationViewModel.TabGroupId);
        monitorService.ShowMonitor(newMonitor);

    }
    public IReadOnlyList<Screen> GetPossibleScreens(ViewModelBase currentViewModel)
    {
        var window = currentViewModel?.View?.FindOwner();
        var currentScreen = screenService.FromWindow(window);

        // Screens are compared by DeviceName; when FromWindow gives null, the ?. makes every
        // screen pass the filter.
        return screenService.Screens.Where(s=>s.DeviceName != currentScreen?.DeviceName).ToList();

    }

    public IReadOnlyList<Screen> GetPossibleScreens(FrameworkElement view)
    {
        var window = Window.GetWindow(view);
        var currentScreen = screenService.FromWindow(window);

        // Same filter, with the window found from the element itself.
        return screenService.Screens.Where(s => s.DeviceName != currentScreen?.DeviceName).ToList();
    }
}
