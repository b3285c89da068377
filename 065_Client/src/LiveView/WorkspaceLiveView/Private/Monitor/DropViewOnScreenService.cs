/*
 * While a view is being dragged, shows a drop target window on each screen that has neither a
 * monitor window nor the main application window, and closes them again afterwards. ShowDropAreas
 * and HideDropAreas share the list of open drop area view models and a flag marking a drag session
 * as active. A second ShowDropAreas before HideDropAreas does nothing, and HideDropAreas resets
 * both. Each drop area view model is created per screen through the injected factory, so a drop on
 * it navigates that screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Action = System.Action;
using DataObject = System.Windows.DataObject;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    [SingleInstance]
    internal class DropViewOnScreenService : IDropViewOnScreenService
    {
        private readonly IMonitorViewService monitorViewService;
        private readonly IMonitorService monitorService;
        private readonly IScreenService screenService;
        private readonly Func<Screen, DropAreaWindowViewModel> dropAreaWindowViewModelProvider;
        private readonly IList<DropAreaWindowViewModel> openDropAreaWindowViewModels = new List<DropAreaWindowViewModel>();
        /// <summary>
        /// ShowDropAreas sets this even when it opened no window, so the drag data is checked only
        /// once per session until HideDropAreas clears it.
        /// </summary>
        private bool isShowingDropViewOnScreen;

        public DropViewOnScreenService(IMonitorViewService monitorViewService,
                                       IMonitorService monitorService,
                                       IScreenService screenService,
                                       Func<Screen, DropAreaWindowViewModel> dropAreaWindowViewModelProvider)
        {
            this.monitorViewService = monitorViewService;
            this.monitorService = monitorService;
            this.screenService = screenService;
            this.dropAreaWindowViewModelProvider = dropAreaWindowViewModelProvider;
        }

        public void ShowDropAreas(object dropData)
        {
            if (isShowingDropViewOnScreen)
            {
                return;
            }

            if (IsMultipleScreensAllowed(dropData))
            {
                var otherScreensWithoutMonitor = GetScreensWithoutMonitorWindow();
                foreach (var screen in otherScreensWithoutMonitor)
                {
                    var viewModel = dropAreaWindowViewModelProvider.Invoke(screen);

                    openDropAreaWindowViewModels.Add(viewModel);

                    // Must be shown after adding to openDropAreaWindowViewModels so that an immediate drag leave does not try to close a non open window.
                    monitorViewService.Show<DropAreaWindow>(viewModel, screen);
                }
            }

            isShowingDropViewOnScreen = true;
        }

        public void HideDropAreas()
        {
            // Each window is closed through its own CloseCommand, and the list is cleared
            // afterwards so the next session starts empty.
            foreach (var viewModel in openDropAreaWindowViewModels)
            {
                viewModel.CloseCommand.Execute(true);
            }

            openDropAreaWindowViewModels.Clear();

            isShowingDropViewOnScreen = false;
        }

        /// <summary>
        /// True for a ViewDropData or IViewFrameControl passed directly, or for a DataObject
        /// carrying ViewDropData or IViewFrameViewModel, the two formats DropAreaWindow.OnDrop can
        /// read; any other data shows no drop areas.
        /// </summary>
        private static bool IsMultipleScreensAllowed(object dropData)
        {
            if ((dropData is ViewDropData) || (dropData is IViewFrameControl))
            {
                return true;
            }

            var dataObject = dropData as DataObject;

            return (dataObject != null) &&
                   ((dataObject.GetData(typeof(ViewDropData)) != null) ||
                    (dataObject.GetData(typeof(IViewFrameViewModel)) != null));
        }

        /// <summary>
        /// Screens are compared by DeviceName: with screens A, B and C, a monitor window on B and
        /// the application on A, only C is returned. If the application window's screen cannot be
        /// found, no screen is returned.
        /// </summary>
        private IEnumerable<Screen> GetScreensWithoutMonitorWindow()
        {
            var screensWithMonitor = monitorService.MonitorScreens.Select(screen => screen.DeviceName).ToList();
            var applicationScreen = screenService.FromApplicationWindow();

            if (applicationScreen == null)
            {
                return new List<Screen>();
            }

            screensWithMonitor.Add(applicationScreen.DeviceName);
            return screenService.Screens.Where(screen => !screensWithMonitor.Contains(screen.DeviceName)).Evaluate();
        }
    }
}
