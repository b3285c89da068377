/*
 * Delays a single click's hotspot change by the system double-click time, so a double click
 * navigates without setting the hotspot first. A lazily created System.Timers.Timer holds the
 * pending hotspot change; the second click stops it, and its Elapsed handler returns to the UI
 * thread through the dispatcher service. Dispose releases the timer.
 */
using Telvonex.UI.UIDispatcher;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.UI;
using System;
using System.Windows.Forms;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.LiveView.OnScreenControl;
using System.Diagnostics.CodeAnalysis;
using Client.Views.Settings;

namespace Client.LiveView.Views.MapItems
{
    public class MapMapItemViewModel : MapItemViewModelBase, IDisposable
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ICommand navigateCommand;
        private System.Timers.Timer setHotspotTimer;
        /// <summary>
        /// System double-click interval in milliseconds; with 500 ms, clicks at 0 ms and 300 ms
        /// navigate, while a lone click sets the hotspot at 500 ms.
        /// </summary>
        private readonly int setHotspotDelayTime = SystemInformation.DoubleClickTime;

        public MapMapItemViewModel(LayoutItem layoutItem,
                                   IViewFrameViewModel parentViewModel,
                                   IViewPageViewModel viewPageViewModel,
                                   IViewFrameViewModelProvider viewFrameViewModelProvider,
                                   IMapItemContextMenuService mapItemContextMenuService,
                                   IDispatcherService dispatcherService,
                                   ILiveViewUserSettings liveViewUserSettings,
                                   Func<IOldOnScreenControlService> onScreenControlServiceProvider)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider)
        {
            navigateCommand = new RelayCommand(NavigateToView);
            this.dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Replaces the base command so clicks reach this class's NavigateToView rather than the
        /// base one.
        /// </summary>
        public override ICommand NavigateCommand
        {
            get { return navigateCommand; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Returns when not called with disposing set or before any single click created the
            // timer; nulling it below makes a repeated Dispose return here too.
            if (!disposing || setHotspotTimer == null)
            {
                return;
            }
            setHotspotTimer.Elapsed -= SetMapToHotspotTimer_Elapsed;
            setHotspotTimer.Dispose();
            setHotspotTimer = null;
        }

        private void NavigateToView(object obj)
        {
            var mouseEventArgs = (MouseButtonEventArgs)obj;
            mouseEventArgs.Handled = true;

            switch (mouseEventArgs.ClickCount)
            {
                case 1:
                    StartTimer();
                    break;

                case 2:
                    StopTimer();
                    Navigate();
                    break;
            }
        }

        [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", 
                         Justification = "The timer will be stopped after elapsed and only be started again if clickon a map item.")]
        private void StartTimer()
        {
            if (setHotspotTimer == null)
            {
                // Created on the first single click and reused for every later one.
                setHotspotTimer = new System.Timers.Timer();
                setHotspotTimer.Elapsed += SetMapToHotspotTimer_Elapsed;
                setHotspotTimer.Interval = setHotspotDelayTime;
            }
            setHotspotTimer.Start();
        }

        private void StopTimer()
        {
            if (setHotspotTimer != null)
            {
                // Does nothing before the first single click, when no timer exists yet.
                setHotspotTimer.Stop();
            }
        }

        private void SetMapToHotspotTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the work moves to the UI thread; stopping
            // the timer there keeps it, which repeats by default, from setting the hotspot again.
            dispatcherService.DispatchOnUIThread(() =>
            {
                StopTimer();
                SetToHotspot();
            });
        }
    }
}
