using System;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Client.LiveView.Ptz.Private;
using Client.LiveView.Views.Data;
using ViewFrame = Client.LiveView.Views.Data.ViewFrame;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// The page a view page container shows: the view frame view model of one layout item, the frame
    /// selected in it, and the commands (presets, split view, snapshot) that act on that selection.
    /// </summary>
    public class ViewPageViewModel : ViewModelBase, IViewPageViewModel
    {
        private readonly IViewFrameViewModelProvider viewFrameViewModelProvider;
        private readonly IPtzCommandService ptzCommandService;
        private IViewFrameViewModel selectedViewFrameViewModel;
        private int presetIndex = -1;
        private bool isRefreshed;

        public ViewPageViewModel(LayoutItem layoutItem, IViewPageContainer viewPageContainer)
            : this(layoutItem, viewPageContainer, ServiceLocator.Get<IViewFrameViewModelProvider>(), ServiceLocator.Get<IPtzCommandService>())
        {
        }

        public ViewPageViewModel(LayoutItem layoutItem, IViewPageContainer viewPageContainer, IViewFrameViewModelProvider viewFrameViewModelProvider, IPtzCommandService ptzCommandService)
        {
            this.viewFrameViewModelProvider = viewFrameViewModelProvider;
            this.ptzCommandService = ptzCommandService;
            ViewPageContainer = viewPageContainer;
            // The placeholder page (no layout item) has no view frame.
            ViewFrameViewModel = layoutItem != null ? viewFrameViewModelProvider.Create(layoutItem, null, this) : null;
        }

        /// <summary>
        /// Shows an existing view frame view model on this page.
        /// </summary>
        public ViewPageViewModel(ViewFrameViewModel viewFrameViewModel, IViewPageContainer viewPageContainer)
        {
            viewFrameViewModelProvider = ServiceLocator.Get<IViewFrameViewModelProvider>();
            ptzCommandService = ServiceLocator.Get<IPtzCommandService>();
            ViewPageContainer = viewPageContainer;
            ViewFrameViewModel = viewFrameViewModel;
            viewFrameViewModel.ViewPageViewModel = this;
        }

        public event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged;

        public IViewFrameViewModel SelectedViewFrameViewModel
        {
            get { return selectedViewFrameViewModel; }
            set
            {
                var oldValue = selectedViewFrameViewModel;
                if (ReferenceEquals(oldValue, value))
                {
                    return;
                }

                selectedViewFrameViewModel = value;
                presetIndex = -1;
                // The frame that lost the selection clears its own flag (it only clears the page's
                // selection while it is still the selected one).
                if (oldValue != null && oldValue.IsSelected)
                {
                    oldValue.IsSelected = false;
                }

                OnPropertyChanged(nameof(SelectedViewFrameViewModel));
                SelectedViewFrameChanged?.Invoke(this, new SelectedViewFrameChangedEventArgs(oldValue, value));
            }
        }

        public IViewFrameViewModel ViewFrameViewModel { get; }

        public IViewPageContainer ViewPageContainer { get; }

        public ViewFramePlayState PlayState
        {
            get { return ViewFrameViewModel?.PlayState ?? ViewFramePlayState.Stopped; }
            set
            {
                if (ViewFrameViewModel != null)
                {
                    ViewFrameViewModel.PlayState = value;
                }
            }
        }

        public bool HasModel => ViewFrameViewModel != null && ViewFrameViewModel.HasModel;

        public bool CanShowPlayback => ViewPageContainer != null && ViewPageContainer.CanShowPlayback;

        public Action ToggleSplitViewSingleView { get; set; }

        public Func<bool> CanNavigateFunc { get; set; }

        public Func<bool> IsInSingleViewFunc { get; set; }

        public void Navigate(IViewFrameViewModel viewFrame)
        {
            ViewPageContainer?.Navigate(viewFrame);
        }

        /// <summary>
        /// Tells the bindings of the page once that every property may have changed; later calls return at once.
        /// </summary>
        public void Refresh()
        {
            if (isRefreshed)
            {
                return;
            }

            isRefreshed = true;
            NotifyAllPropertiesChanged();
        }

        public bool HasSameLayoutItem(LayoutItem layoutItem)
        {
            var current = ViewFrameViewModel?.LayoutItem;
            if (current == null || layoutItem == null)
            {
                return current == null && layoutItem == null;
            }

            return ReferenceEquals(current, layoutItem) || HasSameViewFrame(layoutItem.ViewFrame);
        }

        public bool HasSameViewFrame(ViewFrame viewFrame)
        {
            return ViewFrameViewModel != null && ViewFrameViewModel.HasSameViewFrame(viewFrame);
        }

        public bool SetToHotspot(LayoutItem layoutItem)
        {
            if (ViewFrameViewModel == null || layoutItem == null || !viewFrameViewModelProvider.CanCreate(layoutItem))
            {
                return false;
            }

            return ViewFrameViewModel.SetHotspot(viewFrameViewModelProvider.Create(layoutItem, null, this));
        }

        public bool CanTakeSnapshot()
        {
            return SelectedViewFrameViewModel != null && SelectedViewFrameViewModel.CanTakeSnapshot();
        }

        public bool TakeSnapshot(bool openFolder)
        {
            return CanTakeSnapshot() && SelectedViewFrameViewModel.TakeSnapshot(openFolder);
        }

        /// <summary>
        /// Stops the PTZ movement this page started; the frame selected on the page taking over is passed on.
        /// </summary>
        public void StopPtzMovement(IViewPageViewModel viewPageViewModel)
        {
            ViewFrameViewModel?.StopPtzMovement(viewPageViewModel?.SelectedViewFrameViewModel);
        }

        /// <summary>
        /// Sends the selected camera to its preset with this zero-based index (presets in name order).
        /// </summary>
        public bool GotoPreset(int presetIndex)
        {
            var camera = (SelectedViewFrameViewModel as CameraViewFrameViewModel)?.Camera;
            var presets = camera?.PtzPresets?.OrderBy(preset => preset.Name).ToList();
            if (presets == null || presetIndex < 0 || presetIndex >= presets.Count || !ptzCommandService.HasPtzAccess(camera))
            {
                return false;
            }

            this.presetIndex = presetIndex;
            ptzCommandService.GotoPreset(camera, presets[presetIndex].Name, presets[presetIndex].Token);
            return true;
        }

        public bool GotoNextPreset()
        {
            return GotoPreset(StepPreset(1));
        }

        public bool GotoPreviousPreset()
        {
            return GotoPreset(StepPreset(-1));
        }

        public bool SplitViewNextView()
        {
            return StepSelection(frame => frame.ParentViewModel.NextChild(frame));
        }

        public bool SplitViewPreviousView()
        {
            return StepSelection(frame => frame.ParentViewModel.PreviousChild(frame));
        }

        /// <summary>
        /// The preset index one step on from the last one sent, wrapping around.
        /// </summary>
        private int StepPreset(int step)
        {
            var count = (SelectedViewFrameViewModel as CameraViewFrameViewModel)?.Camera?.PtzPresets?.Count ?? 0;
            if (count == 0)
            {
                return -1;
            }

            return presetIndex < 0 ? (step > 0 ? 0 : count - 1) : (presetIndex + step + count) % count;
        }

        /// <summary>
        /// Selects the sibling the step gives of the selected frame.
        /// </summary>
        private bool StepSelection(Func<IViewFrameViewModel, IViewFrameViewModel> step)
        {
            var selected = SelectedViewFrameViewModel;
            if (selected == null || !selected.HasParentViewModel)
            {
                return false;
            }

            var next = step(selected);
            if (next == null || ReferenceEquals(next, selected))
            {
                return false;
            }

            next.IsSelected = true;
            return true;
        }
    }
}
