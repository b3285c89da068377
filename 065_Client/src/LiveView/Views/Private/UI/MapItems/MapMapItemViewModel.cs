/*
 * Tells a single click on a map item apart from a double click. A single click starts a timer set
 * to the system double-click time, and if no second click arrives before it fires, the item is set
 * to its hotspot on the UI thread. A double click stops that timer and navigates instead. The
 * timer is created on the first single click, reused after that, and released in Dispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Timer = System.Timers.Timer;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    public class MapMapItemViewModel : MapItemViewModelBase, IDisposable
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ICommand navigateCommand;
        private Timer setHotspotTimer;
        /// <summary>
        /// The interval is in milliseconds, so a second click inside the double-click window always
        /// arrives before the hotspot timer fires.
        /// </summary>
        private readonly int setHotspotDelayTime = SystemInformation.DoubleClickTime;

        public MapMapItemViewModel(LayoutItemDO layoutItem, IViewFrameViewModel parentViewModel,
            IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider,
            IMapItemContextMenuService mapItemContextMenuService, IDispatcherService dispatcherService)
            : base(
                layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider,
                mapItemContextMenuService)
        {
            navigateCommand = new RelayCommand(NavigateToView);
            this.dispatcherService = dispatcherService;
        }

        public override ICommand NavigateCommand
        {
            get { return navigateCommand; }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only managed cleanup is done, so a call with false does nothing.
            if (!disposing) return;

            if (setHotspotTimer != null)
            {
                // Detaching the handler first means the disposed timer no longer holds a reference
                // to this instance.
                setHotspotTimer.Elapsed -= SetMapToHotspotTimer_Elapsed;
                setHotspotTimer.Dispose();
                setHotspotTimer = null;
            }
        }

        #endregion

        void NavigateToView(object obj)
        {
            // Any parameter other than MouseButtonEventArgs throws InvalidCastException here;
            // marking it handled stops the event routing further.
            var args = ((MouseButtonEventArgs) obj);
            args.Handled = true;

            // For example, a double click arrives as ClickCount 1 and then ClickCount 2: the first
            // starts the timer and the second cancels it before navigating. Three or more clicks
            // are ignored.
            switch (args.ClickCount)
            {
                case 1:
                    StartTimer();
                    break;
                case 2:
                    StopTimer();
                    Navigate();
                    break;
                default:
                    return;
            }
        }

        [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges",
            Justification = "The timer will be stopped after elapsed and only be started again if clickon a map item.")]
        void StartTimer()
        {
            if (setHotspotTimer == null)
            {
                setHotspotTimer = new Timer();
                setHotspotTimer.Elapsed += SetMapToHotspotTimer_Elapsed;
                // AutoReset stays at its default of true, so the handler itself has to stop the
                // timer to keep it from firing again.
                setHotspotTimer.Interval = setHotspotDelayTime;
            }

            setHotspotTimer.Start();
        }

        void StopTimer()
        {
            if (setHotspotTimer != null)
            {
                setHotspotTimer.Stop();
            }
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so stopping the timer and setting the hotspot
        /// are both dispatched to the UI thread.
        /// </summary>
        void SetMapToHotspotTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                StopTimer();
                SetToHotspot();
            }
                );
        }
    }
}
