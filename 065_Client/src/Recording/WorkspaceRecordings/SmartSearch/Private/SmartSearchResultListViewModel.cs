/*
 * Keeps the list of smart search results for the recording workspace and turns a selection into
 * playback. AddClip wraps each incoming SmartSearchResult in a row view model through the injected
 * factory, starts loading its thumbnail and may auto-select it. Setting SelectedClip passes the
 * clip's camera and times to ISmartSearchResultService.StartPlayback. Next and previous navigation
 * comes both from the two commands and from requests raised on the service. Event subscriptions
 * are attached in OnLoaded and detached in OnUnloaded, and the list is cleared when the selected
 * server changes or when a camera that appears in it is deleted.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class SmartSearchResultListViewModel : ViewModelBase, ISmartSearchResultListViewModel
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICurrentCameraCache currentCameraCache;
        private readonly SmartSearchViewState smartSearchViewState;
        private readonly Func<SmartSearchResult, ISmartSearchResultViewModel> smartSearchResultProvider;
        private readonly ISmartSearchResultService smartSearchResultService;
        /// <summary>
        /// True until the first OnLoaded, so the information message is shown on the first load
        /// only.
        /// </summary>
        private bool showInformationMessage;

        public SmartSearchResultListViewModel(
            IServerSelectionService serverSelectionService,
            ISmartSearchCommandWrapper smartSearchCommandWrapper,
            ICurrentCameraCache currentCameraCache,
            SmartSearchViewState smartSearchViewState,
            ISmartSearchResultService smartSearchResultService,
            Func<SmartSearchResult, ISmartSearchResultViewModel> resultProvider)
        {
            Parameter.RequiresNotNull(serverSelectionService, "serverManager");
            Parameter.RequiresNotNull(smartSearchCommandWrapper, "smartSearchPlayback");
            Parameter.RequiresNotNull(resultProvider, nameof(resultProvider));
            Parameter.RequiresNotNull(currentCameraCache, nameof(currentCameraCache));

            this.serverSelectionService = serverSelectionService;
            this.currentCameraCache = currentCameraCache;
            this.smartSearchViewState = smartSearchViewState;
            this.smartSearchResultService = smartSearchResultService;
            this.smartSearchResultProvider = resultProvider;
            this.showInformationMessage = true;

            SmartSearchResults = new ObservableCollection<ISmartSearchResultViewModel>();

            NextClipCommand = new RelayCommand(SelectNextClip, CanSelectNextClip);
            PreviousClipCommand = new RelayCommand(SelectPreviousClip, CanSelectPreviousClip);
        }

        public ICommand NextClipCommand { get; private set; }

        public ICommand PreviousClipCommand { get; private set; }

        public ISmartSearchResultViewModel SelectedClip
        {
            get
            {
                return Property(() => SelectedClip);
            }

            set
            {
                // Playback starts only when Property returns true for this assignment and the
                // value is non-null, so assigning null never starts playback.
                if (Property(() => SelectedClip, value) && value != null)
                {
                    Log.Info("ControlEvent - Clip selected, playing clip.");
                    PlayClip(value);
                }
            }
        }

        public ObservableCollection<ISmartSearchResultViewModel> SmartSearchResults
        {
            get { return Property(() => SmartSearchResults); }
            private set { Property(() => SmartSearchResults, value); }
        }

        public bool IsNoMotionMessageVisible
        {
            get { return Property(() => IsNoMotionMessageVisible); }
            private set { Property(() => IsNoMotionMessageVisible, value); }
        }

        public bool IsInfoMessageVisible
        {
            get { return Property(() => IsInfoMessageVisible); }
            private set { Property(() => IsInfoMessageVisible, value); }
        }

        /// <summary>
        /// Gate checked by AddClip; while it is false, incoming clips are dropped.
        /// </summary>
        public bool AllowAddClip { get; set; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Only the first load shows the info message; the flag is cleared afterwards, so later
            // reloads leave the message as it is.
            if (showInformationMessage)
            {
                IsInfoMessageVisible = true;
            }

            showInformationMessage = false;
            // The collection handler is detached while the view is unloaded, so the availability
            // flag is re-synced from the current contents before the handler is reattached.
            smartSearchResultService.IsSmartSearchResultsAvailable = SmartSearchResults.Any();
            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
            currentCameraCache.CamerasDeleted += OnCamerasDeleted;
            smartSearchResultService.NextResultRequested += OnNextResultRequested;
            smartSearchResultService.PreviousResultRequested += OnPreviousResultRequested;
            SmartSearchResults.CollectionChanged += OnSmartSearchResultCollectionChanged;
        }

        public override void OnUnloaded()
        {
            // While the view is unloaded, the service reports no results, whatever the list still
            // holds.
            smartSearchResultService.IsSmartSearchResultsAvailable = false;
            currentCameraCache.CamerasDeleted -= OnCamerasDeleted;
            serverSelectionService.SelectedServerChanged -= HandleSelectedServerChanged;
            smartSearchResultService.NextResultRequested -= OnNextResultRequested;
            smartSearchResultService.PreviousResultRequested -= OnPreviousResultRequested;
            SmartSearchResults.CollectionChanged -= OnSmartSearchResultCollectionChanged;

            base.OnUnloaded();
        }

        public void AddClip(SmartSearchResult clip, bool isSmartSearchEnabled)
        {
            if (this.AllowAddClip)
            {
                var newSearchResult = smartSearchResultProvider(clip);
                SmartSearchResults.Add(newSearchResult);
                UpdateResultThumbnail(newSearchResult);

                // Auto-selects, and so plays, only the first result, and only when smart search is
                // enabled: the first clip added with isSmartSearchEnabled true is selected, and
                // the second (Count 2) is not.
                if (SmartSearchResults.Count() == 1 & isSmartSearchEnabled)
                {
                    SelectedClip = newSearchResult;
                }
            }
         }

        public void ClearList()
        {
            // SelectedClip is left as it is; with an empty list IndexOf returns -1 and Count is 0,
            // so both navigation checks report false.
            SmartSearchResults.Clear();
            // Set explicitly as well as through the collection handler, because that handler is
            // attached only while the view is loaded.
            smartSearchResultService.IsSmartSearchResultsAvailable = false;
            IsNoMotionMessageVisible = false;
            IsInfoMessageVisible = false;
        }

        public void SearchFinished()
        {
            IsInfoMessageVisible = false;
            // The no-motion message appears only when the search ended with zero results.
            IsNoMotionMessageVisible = !SmartSearchResults.Any();
        }

        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            ClearList();
        }

        private void OnCamerasDeleted(object sender, CamerasDeletedEventArgs e)
        {
            // The whole list is cleared, not just the matching rows, as soon as any result's
            // CameraId equals the Id of any deleted camera.
            if (this.SmartSearchResults.Any(cam => e.Cameras.Any(deleteCamera => deleteCamera.Id == cam.CameraId)))
            {
                this.ClearList();
            }
        }

        /// <summary>
        /// Enabled when there is more than one result, unless the last one is selected. With
        /// nothing selected IndexOf returns -1, so with Count 3 the command is enabled; with index
        /// 2 of 3 selected it is disabled.
        /// </summary>
        private bool CanSelectNextClip()
        {
            int selectedIndex = SmartSearchResults.IndexOf(SelectedClip);
            return SmartSearchResults.Count > 1 && selectedIndex != SmartSearchResults.Count - 1;
        }

        private void SelectNextClip()
        {
            Log.Info("ControlEvent - Next clip button clicked.");

            // With no selection, Next starts from the first result.
            if (SelectedClip == null)
            {
                SelectedClip = SmartSearchResults.First();
                return;
            }

            // Math.Min keeps the index inside the list: with Count 3, index 1 moves to 2 and index
            // 2 stays at 2.
            int nextClipIndex = Math.Min(SmartSearchResults.IndexOf(SelectedClip) + 1, SmartSearchResults.Count - 1);
            SelectedClip = SmartSearchResults.ElementAt(nextClipIndex);
        }

        private bool CanSelectPreviousClip()
        {
            // Mirror of CanSelectNextClip: disabled only at index 0 or with fewer than two
            // results; no selection gives -1 and leaves it enabled.
            int selectedIndex = SmartSearchResults.IndexOf(SelectedClip);
            return SmartSearchResults.Count > 1 && selectedIndex != 0;
        }

        private void SelectPreviousClip()
        {
            Log.Info("ControlEvent - Previous clip button clicked.");

            // With no selection, Previous starts from the last result.
            if (SelectedClip == null)
            {
                SelectedClip = SmartSearchResults.Last();
                return;
            }

            // Math.Max clamps at the first item: index 2 moves to 1, and index 0 stays at 0.
            int previousClipIndex = Math.Max(SmartSearchResults.IndexOf(SelectedClip) - 1, 0);
            SelectedClip = SmartSearchResults.ElementAt(previousClipIndex);
        }

        private void PlayClip(ISmartSearchResultViewModel clip)
        {
            // A new SmartSearchResult is built from the row's full camera id and its times, and
            // the service relays it to the SmartSearchResultSelected subscribers.
            smartSearchResultService.StartPlayback(new SmartSearchResult(clip.CameraIdId, clip.StartTime, clip.EndTime));
        }

        private void UpdateResultThumbnail(ISmartSearchResultViewModel resultViewModel)
        {
            // Looks up the recording that covers the clip's start on its camera; a null recording
            // makes the row mark its thumbnail as failed.
            var recording = smartSearchViewState.GetCameraRecordingForTime(resultViewModel.CameraId, resultViewModel.StartTime);
            // The task is not awaited, so AddClip returns before the thumbnail arrives;
            // FailOnFaulted is chained onto it for the faulted case.
            resultViewModel.UpdateThumbnailAsync(recording).FailOnFaulted();
        }

        private void OnNextResultRequested(object sender, EventArgs e)
        {
            // Requests from the service bypass the command's can-execute check, so the same check
            // runs here, and a request at either end of the list is ignored.
            if (CanSelectNextClip())
            {
                SelectNextClip();
            }
        }

        private void OnPreviousResultRequested(object sender, EventArgs e)
        {
            if (CanSelectPreviousClip())
            {
                SelectPreviousClip();
            }
        }

        private void OnSmartSearchResultCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the service's availability flag in step with every add, remove or clear while
            // the view is loaded.
            smartSearchResultService.IsSmartSearchResultsAvailable = SmartSearchResults.Any();
        }
    }
}
