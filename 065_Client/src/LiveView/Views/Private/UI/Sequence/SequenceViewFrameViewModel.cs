/*
 * Cycles through child view frames one at a time. Each child stays on screen for its own dwell
 * time before the next one replaces it. The constructor hides and stops every child, shows and
 * plays the first, and starts the following child playing hidden as NextPage so the switch can
 * happen at once. A background loop counts TimeRemaining down every second and, at zero, calls
 * ChangeCurrentPage on the UI thread. When the next child shows the same camera as the current
 * one, it is not played; cachedNextPage and cachedCurrentPage track the sequence position instead,
 * while the visible page stays put. Pausing or unloading cancels the loop through the shared cts
 * field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.LiveView.Ptz;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Properties;
using Telvonex.UI.UIDispatcher;
using Client.Views.Cameras;
using ILiveViewUserSettings = Client.Views.Settings.ILiveViewUserSettings;

namespace Client.LiveView.Views.Private.UI.Sequence
{
    /// <summary>
    /// The token source in cts is disposed in StopTimer rather than through IDisposable on this
    /// class.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification="it is disposed")]
    public class SequenceViewFrameViewModel : ViewFrameViewModel
    {
        private readonly IPtzCommandService ptzCommandService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// The position in the sequence when it differs from the visible CurrentPage because the
        /// children show the same camera; otherwise null. Readers use cachedCurrentPage ??
        /// CurrentPage.
        /// </summary>
        private IViewFrameViewModel cachedCurrentPage;
        /// <summary>
        /// Holds the skipped next child when it shows the same camera as the page before it; in
        /// that case NextPage is null.
        /// </summary>
        private IViewFrameViewModel cachedNextPage;

        public SequenceViewFrameViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider, ILiveViewUserSettings liveViewUserSettings, IPtzCommandService ptzCommandService, IDispatcherService dispatcherService) : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
        {
            this.ptzCommandService = ptzCommandService;
            this.dispatcherService = dispatcherService;
            // The setter's StopTimer is a no-op here because cts is still null; the loop only
            // starts when OnLoaded unpauses.
            IsPaused = true;
            foreach (var child in Children)
            {
                // Children do not audit-log by themselves; AuditLogStartOneTime turns the flag on
                // only around its own call.
                child.DoAuditLog = false;
                child.Visibility = Visibility.Hidden;
                child.PlayState = ViewFramePlayState.Stopped;
            }

            // First throws if the sequence has no children.
            CurrentPage = Children.First();

            // The next child is prepared and starts playing hidden before the first page is shown.
            SetNextPage();
            CurrentPage.PlayState = ViewFramePlayState.Playing;
            CurrentPage.Visibility = Visibility.Visible;
            AuditLogStartOneTime(CurrentPage);

            NextCommand = new RelayCommand(() => ManuallyChangeCurrentPage(true));
            PreviousCommand = new RelayCommand(() => ManuallyChangeCurrentPage(false));
        }

        public IViewFrameViewModel CurrentPage
        {
            get
            {
                return Get<IViewFrameViewModel>();
            }
            set
            {
                Set(value);
            }
        }

        public IViewFrameViewModel NextPage
        {
            get
            {
                return Get<IViewFrameViewModel>();
            }
            set
            {
                Set(value);
            }
        }

        public ICommand NextCommand { get; }

        public ICommand PreviousCommand { get; }

        public bool IsPaused
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // The text names the action the button will take: Continue while paused, Hold
                // while running.
                PausePlayText = value? Resources.SalvoViewFrameControl_Continue : Resources.SalvoViewFrameControl_Hold;
                // Stopping first on every set means setting false twice still leaves exactly one
                // loop running.
                StopTimer();
                if (!value)
                {
                    StartTimer();
                }
            }
        }

        public string PausePlayText
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public TimeSpan TimeRemaining
        {
            get { return Get<TimeSpan>(); }
            set
            {
                Set(value);
                TimeRemaningText = string.Format(CultureInfo.CurrentCulture, Resources.SalvoViewFrameControl_NextSwitch, value.TotalSeconds);
            }
        }

        public string TimeRemaningText
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public SequenceViewFrame ViewFrame => base.ViewFrame as SequenceViewFrame;

        /// <summary>
        /// Serves as both the loop's delay and the step subtracted from TimeRemaining.
        /// </summary>
        private readonly TimeSpan refreshTime = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Children already audit-logged since the last load, so each child logs at most once per
        /// load.
        /// </summary>
        private readonly HashSet<IViewFrameViewModel> auditLoggedItems = new HashSet<IViewFrameViewModel>();

        public override void OnLoaded()
        {
            base.OnLoaded();
            auditLoggedItems.Clear();
            // The dwell time is reset before unpausing, so the first countdown starts from the
            // full dwell time.
            ResetTimeRemaining();
            IsPaused = false;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Unpausing through the setter cancels the countdown loop.
            IsPaused = true;
        }
        public void SwitchToSingleView()
        {
            // Navigates the visible page, which can differ from cachedCurrentPage when consecutive
            // children show the same camera.
            CurrentPage?.Navigate();
        }

		public override void ReplaceChildWith(IViewFrameViewModel child, LayoutItem newLayoutItem)
        {
            // The cast throws if the child's layout item is not a SalvoLayoutItem; its dwell time
            // is carried over to the replacement.
            var oldData = (SalvoLayoutItem)child.LayoutItem;
            var data = new SalvoLayoutItem(newLayoutItem.ViewFrame, false, oldData.DwellTime);
            base.ReplaceChildWith(child, data);
        }

        public override void ViewDropped(LayoutItem dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            if (!isCopyAction)
            {
                // A move is handled by the base class; only a copy inserts a new child into the
                // sequence.
                base.ViewDropped(dragSource, dropTarget, false);
                return;
            }

            InsertViewFrame(dragSource.ViewFrame);
        }

        public override void ViewDropped(IViewFrameViewModel dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            if (isCopyAction)
            {
                InsertViewFrame(dragSource.ViewFrame);
                return;
            }

            // Within the same page, the two frames swap places by replacing each with the other.
            if (dragSource.ViewPageViewModel == dropTarget.ViewPageViewModel)
            {
                dragSource.ReplaceWith(dropTarget);
                dropTarget.ReplaceWith(dragSource);
            }
            else
            {
                // From another page, this is handled as a move of the source's layout item, which
                // goes to the base class.
                ViewDropped(dragSource.LayoutItem, dropTarget, false);
            }
        }

        private void InsertViewFrame(ViewFrame viewFrame)
        {
            // The new child takes the dwell time of the page now showing.
            var dwellTime = ((SalvoLayoutItem)CurrentPage.LayoutItem).DwellTime;
            var data = new SalvoLayoutItem(viewFrame, false, dwellTime);

            var newViewFrameViewModel = ViewFrameViewModelProvider.Create(data, this, ViewPageViewModel);
            // The new child is collapsed so it stays hidden until the sequence reaches it.
            newViewFrameViewModel.Visibility = Visibility.Collapsed;

            var index = Children.IndexOf(CurrentPage);
            Children.Insert(index + 1, newViewFrameViewModel);
        }

        private CancellationTokenSource cts;

        private void StartTimer()
        {
            cts = new CancellationTokenSource();
            UpdateLoopAsync(cts.Token).FailOnFaulted();
        }

        private void StopTimer()
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }
        }

        private Task UpdateLoopAsync(CancellationToken ct)
        {
            // Passing ct also keeps the task from starting if cancellation is already requested.
            return Task.Run(async () =>
            {
                try
                {
                    while (true)
                    {
                        // Cancellation makes Delay throw OperationCanceledException, which the
                        // catch below turns into a normal end of the loop.
                        await Task.Delay(refreshTime, ct);
                        // With a dwell of 3 s, ticks at 1, 2 and 3 s bring the value to zero, and
                        // the tick at 4 s switches pages, which resets it to the new page's dwell
                        // time.
                        if (TimeRemaining > TimeSpan.Zero)
                            TimeRemaining -= refreshTime;
                        else
                            dispatcherService.DispatchOnUIThread(() =>
                            {
                                // Checked again on the UI thread because a pause can happen
                                // between queuing the switch and running it.
                                if (!ct.IsCancellationRequested)
                                    ChangeCurrentPage(true);
                            });

                        // Awaits an empty action at Background priority, so the loop waits for the
                        // UI dispatcher to work through higher-priority items before the next
                        // tick.
                        await dispatcherService.DispatchOnUIThreadAsync(() => { }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }, ct);
        }


        /// <summary>
        /// The direction NextPage was last prepared for; ChangeCurrentPage compares against it to
        /// tell when the prepared page points the wrong way.
        /// </summary>
        private bool forwardDirection = true;
        private void ManuallyChangeCurrentPage(bool forward)
        {
            // The loop is restarted around a manual switch so the countdown starts over instead of
            // firing mid-way.
            if (!IsPaused)
                StopTimer();

            ChangeCurrentPage(forward);
                
            if (!IsPaused)
                StartTimer();
        }

        private void SetNextPage(bool forward = true)
        {
            forwardDirection = forward;
            // Steps from the sequence position, not the visible page, so runs of the same camera
            // advance correctly.
            var page = cachedCurrentPage ?? CurrentPage;
            var next = forward ? NextChild(page) : PreviousChild(page);
            var isSameCamera = dispatcherService.DispatchOnUIThread(() => IsSameCameraInViewFrame.Equals(page, next));
            if (NextPage != null && Children.Count > 2)
            {
                // stop playing last cached next page, next page is not played since it wasn't playing, it was a duplicated
                NextPage.PlayState = ViewFramePlayState.Stopped;
            }

            // A same-camera next child is not played as a second stream; it is kept in
            // cachedNextPage so ChangeCurrentPage advances only the position.
            if (isSameCamera)
            {
                NextPage = null;
                cachedNextPage = next;
                return;
            }
            
            NextPage = next;
            // Starts the hidden next page playing ahead of time so it is ready when the switch
            // happens.
            NextPage.PlayState = ViewFramePlayState.Playing;
            cachedNextPage = null;
        }

        private void ChangeCurrentPage(bool forward = true)
        {
            // The user reversed direction, so the page prepared for the old direction is replaced
            // first.
            if (forwardDirection != forward)
            {
                SetNextPage(forward);
            }

            if (NextPage != null)
            {
                cachedCurrentPage = null;
                //Clear my current page
                if (Children.Count > 2)
                {
                    // The page being left is stopped after 500 ms, and only if it has not become
                    // the current or next page again by then. With two children, the page being
                    // left becomes the next page again, so it keeps playing.
                    var previousPage = CurrentPage;
                    Task.Run(async () =>
                    {
                        await Task.Delay(500);
                        dispatcherService.DispatchOnUIThread(() =>
                        {
                            if (previousPage != CurrentPage && previousPage != NextPage)
                                previousPage.PlayState = ViewFramePlayState.Stopped;
                        });
                    }).FailOnFaulted();
                }

                dispatcherService.DispatchOnUIThread(() => CurrentPage.IsSelected = false);
                // The old page is hidden before CurrentPage is reassigned, since the reference is
                // lost afterwards.
                CurrentPage.Visibility = Visibility.Hidden;
                //set next page as current page
                CurrentPage = NextPage;
                //clear next page
                NextPage = null;
                CurrentPage.Visibility = Visibility.Visible;
                // Selection moves to the new page only when this frame has a selection.
                dispatcherService.DispatchOnUIThread(() => CurrentPage.IsSelected = HasSelection);
                AuditLogStartOneTime(CurrentPage);
            }
            else
            {
                // Same-camera step: the visible page stays, and only the position moves to the
                // skipped child.
                cachedCurrentPage = cachedNextPage;
            }

            // Moves to the PTZ preset of the page at the new position, which is how a same-camera
            // step becomes visible on screen.
            dispatcherService.DispatchOnUIThread(() => GotoPtzPreset(cachedCurrentPage ?? CurrentPage));
            SetNextPage(forward);
            // Starts the countdown from the dwell time of the page at the new position.
            ResetTimeRemaining();
        }

        private void ResetTimeRemaining()
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                var currentPage = cachedCurrentPage ?? CurrentPage;
                // The cast assumes every child carries a SalvoLayoutItem.
                var data = (SalvoLayoutItem)currentPage.LayoutItem;
                TimeRemaining = TimeSpan.FromSeconds(data.DwellTime);
            });
        }

        private void AuditLogStartOneTime(IViewFrameViewModel viewFrameViewModel)
        {
            if (!auditLoggedItems.Contains(viewFrameViewModel))
            {
                auditLoggedItems.Add(viewFrameViewModel);

                //NOTE:  This is kind of a messy way to get around the problem of one instance of a CameraStreamEndPoint is bound to one viewer instance
                // but for salvo and sequence, we will have multiple children that are camera frames.
                viewFrameViewModel.DoAuditLog = true;
                dispatcherService.DispatchOnUIThread(viewFrameViewModel.AuditLogStart);
                viewFrameViewModel.DoAuditLog = false;
            }
        }

        private void GotoPtzPreset(IViewFrameViewModel viewFrameViewModel)
        {
            // Does nothing unless the page has a SalvoLayoutItem with a preset name and a camera
            // view frame with a camera.
            var item = viewFrameViewModel?.LayoutItem as SalvoLayoutItem;
            if (string.IsNullOrEmpty(item?.PresetName))
                return;

            var cameraFrame = viewFrameViewModel.LayoutItem.ViewFrame as CameraViewFrame;
            if (cameraFrame?.Camera == null)
                return;

            ptzCommandService.GotoPreset(cameraFrame.Camera, item.PresetName, item.PresetToken, false);
        }
    }
}
