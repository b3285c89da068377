/*
 * Tracks monitor windows opened for tabs, exposing them as a Window list and a TabWindowModel
 * list. It shows and hides drop areas and reports their visibility through EventArgs<bool>.
 */
using Telvonex.Core.Threading;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Client.Tabs.Monitor;

internal interface IMonitorService
{
    event EventHandler<EventArgs<bool>> ShowingDropAreasChanged;
    event EventHandler<MonitorEventArgs> MonitorOpened;
    event EventHandler<MonitorEventArgs> MonitorClosed;

    IReadOnlyList<Window> Windows { get; }

    IReadOnlyList<TabWindowModel> Monitors { get; }

    void ShowDropAreas();

    void HideDropAreas();

    void ShowMonitor(TabWindowModel model);
}
