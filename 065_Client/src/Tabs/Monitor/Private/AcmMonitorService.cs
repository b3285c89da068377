/*
 * A single-instance IMonitorService that does nothing. Every method has an empty body and none of
 * the three events is raised here. Monitors and Windows each return a new, empty list on every
 * read, so callers always see no monitors and no windows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using CA.Core.FeatureToggling;

namespace Client.Tabs.Monitor.Private
{
    [SingleInstance]
    [AcmOnly]
    internal class AcmMonitorService : IMonitorService
    {
        public event EventHandler<EventArgs<bool>> ShowingDropAreasChanged;
        public event EventHandler<MonitorEventArgs> MonitorOpened;
        public event EventHandler<MonitorEventArgs> MonitorClosed;
        /// <summary>
        /// A fresh empty list per access, so callers never share or change a stored collection.
        /// </summary>
        public IReadOnlyList<TabWindowModel> Monitors => new List<TabWindowModel>();

        public IReadOnlyList<Window> Windows => new List<Window>();

        public void ShowDropAreas()
        {
            //Empty
        }

        public void HideDropAreas()
        {
            //Empty
        }

        public void AddOccopiedScreen(TabWindowModel monitor)
        {
            //Empty
        }

        public void RemoveOccopiedScreen(TabWindowModel monitor)
        {
            //Empty
        }

        public void ShowMonitor(TabWindowModel model)
        {
            //Empty
        }
    }
}
