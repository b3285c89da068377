/*
 * Backs a tab that creates a new sequence view in a folder or edits an existing one. The sequence
 * is shown as an EditSequenceViewModel in edit mode, and the user can append, insert, move and
 * delete entries, each wrapping a view frame in a SequenceLayoutItem with a dwell time and an
 * optional preset. The constructor fixes the target folder and server and turns off most
 * navigation features. OnTabAddedAsync then builds the sequence and navigates to it,
 * OnSequenceNavigated or OnLoaded hook its collection events, and OnUnloaded releases them.
 * Structural edits keep the view models in Children and the frame's LayoutItems at matching
 * positions, using the IsChanging flag to turn away overlapping edits. Applying copies the
 * non-empty entries into a cloned frame and sends it to the server as an edit or as an addition to
 * the folder, closing the tab on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using CA.Core.Telemetering;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Customization;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.ViewSettings;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views.Add.Private;
using Client.Views.Data;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using WindowsClientApi.Services.Views;

namespace Client.Views.Add.Sequence.Private
{
    internal class AddSequenceTabViewModel : NavigationTabViewModelBase, IAddSequenceTabViewModel
    {
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly ITabService tabService;
        private readonly IViewFacade viewFacade;
        private readonly IProgressService progressService;
        private readonly IViewCacheService viewCacheService;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewModelService viewModelService;
        /// <summary>
        /// Folder that receives a new sequence. Its ServerId scopes the web-view navigation group
        /// and the server name shown in the tab title.
        /// </summary>
        private readonly FolderViewFrame parent;
        /// <summary>
        /// The layout item being edited, or null when a new sequence is being created. Most
        /// branches below choose between editing and adding by testing this for null.
        /// </summary>
        private readonly LayoutItem itemToEdit;
        private bool isInitialized;
        /// <summary>
        /// True between OnLoaded and OnUnloaded. It decides whether OnSequenceNavigated may hook
        /// collection events and whether OnViewUpdated does any work.
        /// </summary>
        private bool isLoaded;

        public AddSequenceTabViewModel(ICameraNavigationGroupPlugin cameraNavigationGroupPlugin, IViewNavigationGroupPlugin viewNavigationGroupPlugin, IComponentWebViewNavigationGroupPlugin componentWebViewNavigationGroupPlugin, IViewService viewService, IServerInformationService serverInformationService, ITabService tabService, IViewFacade viewFacade, IProgressService progressService, IAggregatedTimelineViewModel aggregatedTimelineViewModel, IUserPermissionsCacheService permissionsCache, IViewCacheService viewCacheService, IDispatcherService dispatcherService, INavigationHotkeyService navigationHotkeyService, IViewModelService viewModelService, IBreadcrumbBarViewModel breadcrumbBarViewModel, IGeneralUserSettings generalUserSettings, INavigationViewModel navigationViewModel, FolderViewFrame parent, LayoutItem itemToEdit, ITelemetryConfigurationService telemetryConfigurationService, ICustomizationClientSettings clientSettings)
            : base(navigationHotkeyService, aggregatedTimelineViewModel, dispatcherService, permissionsCache, viewModelService, breadcrumbBarViewModel, generalUserSettings, navigationViewModel, telemetryConfigurationService, clientSettings)
        {
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.tabService = tabService;
            this.viewFacade = viewFacade;
            this.progressService = progressService;
            this.viewCacheService = viewCacheService;
            this.dispatcherService = dispatcherService;
            this.viewModelService = viewModelService;

            // When no folder is passed, the edited item's parent is cast to a folder, so at least
            // one of the two arguments must be non-null.
            this.parent = parent ?? (FolderViewFrame)itemToEdit.Parent;
            this.itemToEdit = itemToEdit;
            IconTemplateKey = IconKeys.AddSequenceViewIconTemplate;

            // The editor only collects frames into the sequence, so playback, hotspots,
            // drop-replace, double-click navigation, context menus and the initial view are all
            // switched off.
            NavigationConfiguration.IsPlaybackNavigationEnabled = false;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            NavigationConfiguration.IsDropReplaceEnabled = false;
            NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled = false;
            NavigationConfiguration.IsViewContextMenuEnabled = false;
            NavigationConfiguration.IsNavigatingToIntialView = false;
            NavigationConfiguration.IsNavigatedToEnabled = false;
            // The camera group of the target server is expanded first. The server comes from the
            // constructor's folder argument if there is one, otherwise from the edited item.
            NavigationConfiguration.InitialGroupToExpand = new Tuple<ServerId, INavigationGroupPlugin>(parent?.ServerId ?? itemToEdit.ServerId, cameraNavigationGroupPlugin);

            // CanApply is the command's enablement check and ApplyAsync does the save. ApplyAsync
            // also reruns validation, because it can be started from OnTabRemoving without going
            // through the command.
            ApplyCommand = new RelayCommandAsync(ApplyAsync, CanApply);
            DeleteCommand = new RelayCommand(DeleteSelectedViews, IsAnyViewSelected);
            CloseCommand = new RelayCommandAsync(() => this.tabService.RemoveTabAsync(this, false));
            PtzPresets = new ConcurrentObservableCollection<Preset>();
            // Default dwell time for the first entries. ProvideChildAsync also falls back to 5
            // whenever the current value is not positive.
            DwellTime = 5;

            // Limits the web-view navigation group to items on the folder's server, so only frames
            // from that server can be added.
            componentWebViewNavigationGroupPlugin.FilterOnServerId = this.parent.ServerId;

            UpdateTabName();
            // Apply stays disabled, and ApplyAsync shows a warning, while ViewName is null or
            // empty.
            RegisterValidators(() => ViewName, new NotEmptyOrNullStringValidationRule(Properties.Resources.ValidationRuleMessage_EnterNameForTheSequence));
            SetNavigationPlugins(viewNavigationGroupPlugin, cameraNavigationGroupPlugin, componentWebViewNavigationGroupPlugin);

            SelectedItemsTitle = Properties.Resources.Views_SelectItemToConfigure;
            SelectedItemsTitleToolTip = Properties.Resources.Views_SelectItemToConfigure;
        }

        public override string HelpTopic => "sequence";

        public override TabIdentifier Identifier => TabIdentifier.Ignore;

        public override string TelemetryName => UserInteractionTelemetryResources.NewSequenceView;

        public override string AutomationId => "sequence_view";

        public ICommand ApplyCommand { get; }

        public ICommand CloseCommand { get; }

        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Reentrancy flag, set around each structural change to Children and LayoutItems.
        /// MoveItem, InsertItems, AddItemsAsync, DeleteSelectedViews and IsAnyViewSelected refuse
        /// to act while it is true.
        /// </summary>
        public bool IsChanging { get; set; }

        public string ViewName
        {
            // Falls back in order: the shown sequence's name, then the edited item's name, then a
            // unique name for a new sequence in the folder, and finally an empty string.
            get => this.NavigatedView?.ViewFrame?.Name ?? itemToEdit?.ViewFrame.Name ?? parent?.GetUniqueViewFrameName(Properties.Resources.Views_New_SalvoViewFrameName) ?? string.Empty;
            set
            {
                // Until the sequence view exists, or while its frame has no name, the assigned
                // value is discarded. The notification still fires, so bindings re-read the
                // getter's fallback.
                if (this.NavigatedView?.ViewFrame?.Name != null)
                {
                    NavigatedView.ViewFrame.Name = value;
                }

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewName)));
            }
        }

        public Preset Preset
        {
            get => Get<Preset>();
            set
            {
                // Only the first selected entry gets the preset, and only a non-null value is
                // applied. GotoPtzPreset then moves that entry's camera, so picking a preset in
                // the list gives immediate feedback.
                if (this.NavigatedView is EditSequenceViewModel viewModel && value != null
                    && viewModel.SelectedChildren.FirstOrDefault() is ViewBase view
                    && view.LayoutItem is SequenceLayoutItem sequenceView)
                {
                    sequenceView.Preset = value;
                    viewModel.GotoPtzPreset(view);
                }

                Set(value);
            }
        }

        public int DwellTime
        {
            get => Get<int>();
            set
            {
                // Only positive values reach the layout items. The selection handler stores -1 to
                // mark differing dwell times among selected entries, and that marker is never
                // written to any entry.
                if (this.NavigatedView is EditSequenceViewModel viewModel && value > 0)
                {
                    foreach (var listViewItem in viewModel.SelectedChildren.Cast<ViewBase>())
                    {
                        if (listViewItem.LayoutItem is SequenceLayoutItem sequenceView)
                        {
                            sequenceView.DwellTime = value;
                        }
                    }
                }

                Set(value);
            }
        }

        public bool IsPtzPresetEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsDwellTimeEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<Preset> PtzPresets
        {
            get => Get<IConcurrentObservableCollection<Preset>>();
            set => Set(value);
        }

        public string SelectedItemsTitle
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string SelectedItemsTitleToolTip
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsShowingHelpText
        {
            get
            {
                // No help text while the initial sequence is still loading, so it does not flash
                // before the entries appear.
                if (IsLoadingInitialView)
                {
                    return false;
                }

                if (this.NavigatedView is ContainerViewBase containerView)
                {
                    // Entries without a frame do not count, so a sequence whose children all lack
                    // a frame shows help text. An empty child list also gives true.
                    return containerView.Children.All(c => c.ViewFrame == null);
                }

                if (itemToEdit?.ViewFrame is ContainerViewFrame containerViewFrame)
                {
                    // Used before the sequence view exists, judging from the edited frame's stored
                    // layout items instead.
                    return !containerViewFrame.LayoutItems.Any() || containerViewFrame.LayoutItems.All(c => c.ViewFrame == null);
                }

                return true;
            }
        }

        public override bool IsLoadingInitialView
        {
            get => base.IsLoadingInitialView;
            set
            {
                base.IsLoadingInitialView = value;
                // IsShowingHelpText reads IsLoadingInitialView, so bindings must be told whenever
                // the loading state changes.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            }
        }

        public override async Task OnTabAddedAsync()
        {
            await base.OnTabAddedAsync();

            // A sequence already shown means the tab was navigated before, so building another one
            // would replace the user's edits.
            if (this.NavigatedView != null)
            {
                return;
            }

            await QueueNavigationAsync(async () =>
            {
                // Builds the sequence frame from the folder and the edited item and wraps it as
                // layout slot 0. Editing hides camera names, disables interaction and keeps
                // playback stopped, so no stream starts while the entries are arranged.
                var container = await viewModelService.ProvideAsync(new ViewGroupLayoutItem(SequenceHelper.CreateSequence(parent, itemToEdit), 0), null, TabId, true);
                container.IsEditMode = true;
                container.HideCameraNames = true;
                container.IsInteractionDisabled = true;
                container.PlayState = ViewFramePlayState.Stopped;
                Navigate(container, false);
            }, true);

            // Runs after the queued navigation has completed, at Send priority, so event hooks and
            // bound properties see the navigated sequence as soon as possible.
            await dispatcherService.DispatchOnUIThreadAsync(OnSequenceNavigated, DispatcherPriority.Send);
        }

        public override bool OnTabRemoving(bool isForced = false)
        {
            // Closes without asking when forced, when no sequence is shown, when a new sequence
            // has no real entries, or when an edited sequence keeps its name and
            // SequenceHelper.IsChanged finds no difference.
            if (isForced || this.NavigatedView is not EditSequenceViewModel sequence
                || (itemToEdit == null && sequence.Children.All(c => c.ViewFrame == null))
                || (itemToEdit?.ViewFrame is SequenceViewFrame frame && frame.Name == sequence.ViewFrame.Name && !SequenceHelper.IsChanged(frame, sequence.ViewFrame)))
            {
                return base.OnTabRemoving(isForced);
            }

            // Saving is offered only if the current state could be applied. Otherwise the user can
            // only discard the changes or stay.
            if (CanApply())
            {
#pragma warning disable CA1849, CS4014
                switch (viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.Tab_Closing_UnsavedChanges_Question, Name, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, UserInteractionTelemetryResources.SaveChangesBeforeLeaving))
#pragma warning restore CA1849, CS4014
                {
                    case MessageBoxResult.Yes:
                        // Yes starts the save without awaiting it and keeps the tab open for now.
                        // ApplyAsync removes the tab itself once the save succeeds.
                        ApplyAsync().CrashOnFaulted();
                        return false;
                    case MessageBoxResult.No:
                        return true;
                    case MessageBoxResult.Cancel:
                        return false;
                }
            }

#pragma warning disable CA1849, CS4014
            // Reached when CanApply is false, for example with an empty name or no real entries,
            // or when the three-way dialog returns none of Yes, No and Cancel. Only OK lets the
            // tab close.
            return (viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.Tab_Closing_UnsavedChanges_Warning, Name, MessageBoxButton.OKCancel, MessageBoxImage.Warning, UserInteractionTelemetryResources.ClosingThisTabWillDiscardChanges) == MessageBoxResult.OK);
#pragma warning restore CA1849, CS4014
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            isLoaded = true;
            UpdateTreeViewMode(true, false);
            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
            viewModelService.ViewUpdated += OnViewUpdated;
            UpdateTabName();

            // If the sequence was navigated before loading, OnSequenceNavigated skipped the event
            // hooks because isLoaded was false, so they are attached here instead.
            if (this.NavigatedView is EditSequenceViewModel sequence)
            {
                sequence.SelectedChildren.CollectionChanged += SelectedChildrenOnCollectionChanged;
                sequence.Children.CollectionChanged += ChildrenOnCollectionChanged;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;
            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;
            viewModelService.ViewUpdated -= OnViewUpdated;

            // Every handler added in OnLoaded or OnSequenceNavigated is removed here, so an
            // unloaded tab no longer reacts to server, view or selection changes.
            if (this.NavigatedView is not EditSequenceViewModel sequence)
            {
                return;
            }

            sequence.SelectedChildren.CollectionChanged -= SelectedChildrenOnCollectionChanged;
            sequence.Children.CollectionChanged -= ChildrenOnCollectionChanged;
        }

        public void AddItems(IEnumerable<object> items)
        {
            if (items == null)
            {
                return;
            }

            // Queued with the other navigation work so additions run one after another. The
            // returned task is not awaited; CrashOnFaulted is attached to it instead.
            QueueNavigationAsync(() => AddItemsAsync(items)).CrashOnFaulted();
        }


        public void MoveItem(int index, ViewBase view)
        {
            // Silently ignored while another structural change is running, so moves triggered by
            // drag events cannot overlap an insert or delete.
            if (view == null || this.NavigatedView is not EditSequenceViewModel sequence || IsChanging)
            {
                return;
            }

            IsChanging = true;
            var originalIndex = sequence.Children.IndexOf(view);
            if (originalIndex < 0)
            {
                IsChanging = false;
                return;
            }

            // The target index counts positions before the entry is removed. When moving downward,
            // every later position shifts up by one: in A,B,C,D, dropping A at 3 (before D)
            // becomes Move(0, 2) and gives B,C,A,D.
            if (originalIndex < index)
            {
                index--;
            }

            try
            {
                // Children and LayoutItems are moved with the same indices so each view model
                // stays beside its layout item. RefreshIndex and RefreshPosition then renumber
                // both to match the new order.
                sequence.Children.Move(originalIndex, index);
                sequence.ViewFrame.LayoutItems.Move(originalIndex, index);
                SequenceHelper.RefreshIndex(sequence.ViewFrame);
                SequenceHelper.RefreshPosition(sequence);
                sequence.SelectedChildren.Add(view);
            }
            catch (InvalidOperationException e)
            {
                // A failed move is only logged, and IsChanging is cleared afterwards so later
                // edits are not blocked.
                Log.Info($"Unable to move child in sequence. {e}");
            }

            IsChanging = false;
        }

        public void InsertItem(int index, ViewFrame frame)
        {
            if (frame == null || this.NavigatedView is not EditSequenceViewModel sequence)
            {
                return;
            }

            QueueNavigationAsync(async () =>
            {
                // The view model is created before IsChanging is set, so a failed or null provide
                // leaves the sequence untouched.
                var view = await ProvideChildAsync(frame, sequence);
                if (view == null)
                {
                    return;
                }

                IsChanging = true;
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    // The new view and its layout item go in at the same index so the two
                    // collections stay aligned. The view is added to the current selection without
                    // clearing it.
                    sequence.Children.Insert(index, view);
                    sequence.ViewFrame.LayoutItems.Insert(index, view.LayoutItem);
                    SequenceHelper.RefreshIndex(sequence.ViewFrame);
                    SequenceHelper.RefreshPosition(sequence);
                    sequence.SelectedChildren.Add(view);

                    // Focus returns to the sequence control so keyboard shortcuts, such as delete,
                    // act on the sequence after a drop.
                    Keyboard.Focus(sequence.View.Element);
                });
                IsChanging = false;
            }).CrashOnFaulted();
        }

        public void InsertItems(int index, IReadOnlyList<ViewFrame> frames)
        {
            if (frames?.Any() != true || this.NavigatedView is not EditSequenceViewModel sequence || IsChanging)
            {
                return;
            }

            QueueNavigationAsync(async () =>
            {
                var views = new List<ViewBase>();
                // Frames are provided one at a time, and any frame whose view model comes back
                // null is skipped rather than aborting the batch.
                foreach (var frame in frames)
                {
                    var view = await ProvideChildAsync(frame, sequence);
                    if (view != null)
                    {
                        views.Add(view);
                    }
                }

                if (!views.Any())
                {
                    return;
                }

                IsChanging = true;
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    // The selection is cleared first, so only the newly inserted views end up
                    // selected.
                    sequence.SelectedChildren.Clear();
                    foreach (var view in views)
                    {
                        sequence.Children.Insert(index, view);
                        sequence.ViewFrame.LayoutItems.Insert(index, view.LayoutItem);
                        SequenceHelper.RefreshIndex(sequence.ViewFrame);
                        SequenceHelper.RefreshPosition(sequence);
                        sequence.SelectedChildren.Add(view);
                    }

                    Keyboard.Focus(sequence.View.Element);
                }, DispatcherPriority.Send);
                IsChanging = false;
            }).CrashOnFaulted();
        }

        protected override bool OnNavigatingToView(ViewBase view)
        {
            // Accepts only the first navigation, and only to an edit-mode view. Once the sequence
            // is shown, later navigation requests return false.
            return this.NavigatedView == null && view?.IsEditMode == true;
        }

        /// <summary>
        /// Overridden with no body, so a call from the base class leaves the selected sequence
        /// entries as they are.
        /// </summary>
        protected override void ResetSelection()
        {
        }

        protected override void OnDoubleClick(object sender, DoubleClickEventArgs e)
        {
            // Double-clicking items in the navigation tree appends them to the end of the
            // sequence, the same way as AddItems.
            AddItems(e.Items);
        }

        private async Task<ViewBase> ProvideChildAsync(ViewFrame frame, EditSequenceViewModel sequence)
        {
            // New entries take the current dwell time when it is positive. After a mixed
            // multi-selection set DwellTime to -1, for example, a new entry gets 5 seconds.
            var layoutItem = new SequenceLayoutItem(frame, DwellTime > 0 ? DwellTime : 5);
            var view = await viewModelService.ProvideAsync(layoutItem, sequence, TabId, false);
            if (view == null)
            {
                return null;
            }

            // Children stay stopped inside the editor. OnViewUpdated resets any child that starts
            // playing.
            view.PlayState = ViewFramePlayState.Stopped;
            return view;
        }

        private async Task AddItemsAsync(IEnumerable<object> items)
        {
            if (items == null || this.NavigatedView is not EditSequenceViewModel sequence || IsChanging)
            {
                return;
            }

            // A single-element list holding only null means nothing was actually passed, and it is
            // dropped before any work starts.
            if (items is IList list && list.Count == 1 && list[0] == null)
            {
                return;
            }

            var views = new List<ViewBase>();
            // The items are copied to a list first, so the loop does not depend on the caller's
            // enumerable while awaiting between elements.
            foreach (var item in items.ToList())
            {
                if (item == null)
                {
                    continue;
                }

                ViewFrame frame = null;
                switch (item)
                {
                    case CameraModel camera:
                        // A camera gets a new camera frame on its own server, named after the
                        // camera.
                        frame = new CameraViewFrame(camera.ServerId) { Camera = camera, Name = camera.Name };
                        break;
                    case NavigationItem navigationItem:
                        // Frames that already contain a sequence are skipped, so sequences are
                        // never nested inside another sequence.
                        if (SequenceHelper.ContainsSequence(navigationItem.ViewFrame))
                        {
                            continue;
                        }

                        frame = navigationItem.ViewFrame;
                        break;
                    case ViewFrame draggedFrame:
                        if (SequenceHelper.ContainsSequence(draggedFrame))
                        {
                            continue;
                        }

                        frame = draggedFrame;
                        break;
                }

                // Unrecognised item types leave frame null. Folders and the sequence being edited
                // are also rejected, so a sequence cannot contain itself.
                if (frame == null || frame is FolderViewFrame || frame == itemToEdit?.ViewFrame)
                {
                    continue;
                }

                var view = await ProvideChildAsync(frame, sequence);
                if (view != null)
                {
                    views.Add(view);
                }
            }

            if (!views.Any())
            {
                return;
            }

            IsChanging = true;
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                sequence.SelectedChildren.Clear();
                foreach (var view in views)
                {
                    sequence.Children.Add(view);
                    // Appending to both collections keeps Children and LayoutItems aligned.
                    // RefreshIndex renumbers the frame's items after each append.
                    sequence.ViewFrame.LayoutItems.Add(view.LayoutItem);
                    SequenceHelper.RefreshIndex(sequence.ViewFrame);
                    sequence.ScrollToItem = view;
                    // Clearing the selection on every pass leaves only the last appended view
                    // selected and scrolled into view.
                    sequence.SelectedChildren.Clear();
                    sequence.SelectedChildren.Add(view);
                }

                Keyboard.Focus(sequence.View.Element);
            }, DispatcherPriority.Send);
            IsChanging = false;
        }

        private void SelectedChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.NavigatedView is not EditSequenceViewModel sequence)
            {
                return;
            }

            // Only entries whose layout item carries a frame count as selected, so placeholder
            // entries neither enable the dwell time nor appear in the title.
            var selectedItems = sequence.SelectedChildren.Cast<ViewBase>().Where(v => (v.LayoutItem as SequenceLayoutItem)?.ViewFrame != null).ToList();
            IsDwellTimeEnabled = selectedItems.Count > 0;
            IsPtzPresetEnabled = false;
            // Presets are rebuilt on every selection change and stay disabled unless a single
            // camera entry with presets is selected.
            PtzPresets.Clear();
            if (selectedItems.Count == 1 && selectedItems.FirstOrDefault()?.LayoutItem is SequenceLayoutItem layoutItem)
            {
                // Going through the DwellTime setter writes the same value back to the one
                // selected entry, which leaves it unchanged.
                DwellTime = layoutItem.DwellTime;
                if (layoutItem.ViewFrame is not CameraViewFrame frame)
                {
                    UpdateSelectedItemsTitle(selectedItems);
                    return;
                }

                if (frame.Camera.Capabilities.HasPtz && frame.Camera.UserPrivileges.HasPtzAccess)
                {
                    // A camera with optical PTZ and PTZ access but no presets leaves the preset
                    // list disabled.
                    if (frame.Camera.PtzPresets.Any() != true)
                    {
                        UpdateSelectedItemsTitle(selectedItems);
                        return;
                    }

                    // An empty first preset lets the user pick no preset. Assigning the stored
                    // preset through the Preset setter also moves the camera to it.
                    PtzPresets.Add(new Preset(string.Empty, string.Empty));
                    PtzPresets.AddRange(frame.Camera.PtzPresets);
                    if (layoutItem.Preset != null)
                    {
                        Preset = layoutItem.Preset;
                    }
                }
                else if (!frame.Camera.Capabilities.HasPtz)
                {
                    if (frame.Camera.DigitalPtzPresets.Any() != true)
                    {
                        UpdateSelectedItemsTitle(selectedItems);
                        return;
                    }

                    // Cameras without optical PTZ use digital presets. The -1 preset is the
                    // no-preset choice and is also the fallback when the stored preset name
                    // matches none of the camera's presets.
                    var defaultPreset = new DigitalPreset(-1, "", 0, 0, 0);
                    PtzPresets.Add(defaultPreset);
                    PtzPresets.AddRange(frame.Camera.DigitalPtzPresets);

                    if (layoutItem.Preset != null)
                    {
                        var preset = PtzPresets.FirstOrDefault(p => p.Name == layoutItem.PresetName);
                        Preset = preset ?? defaultPreset;
                    }
                }

                IsPtzPresetEnabled = true;
            }
            else if (selectedItems.FirstOrDefault()?.LayoutItem is SequenceLayoutItem firstItem
                && selectedItems.Select(i => i.LayoutItem).Cast<SequenceLayoutItem>().All(l => l.DwellTime == firstItem.DwellTime))
            {
                DwellTime = firstItem.DwellTime;
            }
            else if (selectedItems.Count > 0)
            {
                // -1 marks differing dwell times. The DwellTime setter ignores non-positive
                // values, so showing the marker never overwrites an entry.
                DwellTime = -1;
            }

            UpdateSelectedItemsTitle(selectedItems);
        }

        private void UpdateSelectedItemsTitle(IList<ViewBase> selectedItems)
        {
            if (selectedItems == null || !selectedItems.Any())
            {
                SelectedItemsTitle = Properties.Resources.Views_SelectItemToConfigure;
                SelectedItemsTitleToolTip = Properties.Resources.Views_SelectItemToConfigure;
                return;
            }

            // The layout item's frame name is preferred over the view's own frame name, and blank
            // names are dropped.
            var names = selectedItems.Select(v => v.LayoutItem?.ViewFrame?.Name ?? v.ViewFrame?.Name).Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
            if (!names.Any())
            {
                SelectedItemsTitle = Properties.Resources.Views_SelectItemToConfigure;
                SelectedItemsTitleToolTip = Properties.Resources.Views_SelectItemToConfigure;
                return;
            }

            // The title is one line, for example "Lobby, Gate", while the tooltip puts each name
            // on its own line after the comma.
            SelectedItemsTitle = string.Join(", ", names);
            SelectedItemsTitleToolTip = string.Join(", \n", names);
        }

        private void DeleteSelectedViews()
        {
            if (this.NavigatedView is not EditSequenceViewModel sequence || IsChanging)
            {
                return;
            }

            IsChanging = true;
            // The selected entries are copied with ToList before any are removed, because removing
            // from Children while enumerating it would throw. Entries without a frame are never
            // deleted.
            foreach (var view in sequence.Children.Where(c => c.IsSelected && c.ViewFrame != null).ToList())
            {
                sequence.Children.Remove(view);
                sequence.ViewFrame.LayoutItems.Remove(view.LayoutItem);
            }

            // Renumbering runs once after all removals, which closes the gaps left in layout
            // indices and positions.
            SequenceHelper.RefreshIndex(sequence.ViewFrame);
            SequenceHelper.RefreshPosition(sequence);
            IsChanging = false;
        }

        private bool IsAnyViewSelected()
        {
            // The delete command stays disabled while a structural change runs, matching the guard
            // in DeleteSelectedViews.
            return this.NavigatedView is EditSequenceViewModel view && view.Children.Any(c => c.IsSelected && c.ViewFrame != null) && !IsChanging;
        }

        private bool CanApply()
        {
            // Applying needs a valid name, a folder with an Id, the sequence view, and at least
            // one entry that carries a frame.
            if (!Validate() || parent?.Id == null || this.NavigatedView is not EditSequenceViewModel sequence || !sequence.Children.Any(c => c.LayoutItem.ViewFrame != null))
            {
                return false;
            }

            // A new sequence can always be applied once those checks pass. An edited sequence can
            // be applied only when SequenceHelper.IsChanged reports a difference from the stored
            // frame.
            return itemToEdit?.ViewFrame is not SequenceViewFrame frame || SequenceHelper.IsChanged(frame, sequence.ViewFrame);
        }

        private async Task ApplyAsync()
        {
            // Comparing with false means a new sequence, whose itemToEdit is null, passes this
            // check. A denied edit shows an error and closes the tab.
            if (itemToEdit?.ViewFrame.HasEditAccess == false)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.NoPermissionToEditView, Name, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.NoPermissionToEditView);
                await tabService.RemoveTabAsync(this, true);
                return;
            }

            if (!Validate())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.ValidationRuleMessage_EnterNameForTheSequence, Name, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.EnterANameForTheSequence);
                return;
            }

            // Edit or add depends on whether a stored item was passed in. The tab is removed only
            // when the save reports success.
            var result = itemToEdit != null ? await EditAsync() : await AddAsync();
            if (result)
            {
                await tabService.RemoveTabAsync(this, true);
            }
        }

        private async Task<bool> EditAsync()
        {
            // The frame is cloned and its layout items are cleared, then refilled only with
            // entries that carry a frame. Their LayoutIndex is renumbered contiguously: entries A,
            // empty, B get 0 and 1.
            var viewFrame = (SequenceViewFrame)NavigatedView.ViewFrame.Clone();
            viewFrame.LayoutItems.Clear();
            var index = 0;
            foreach (var view in ((EditSequenceViewModel)NavigatedView).Children)
            {
                if (view.LayoutItem.ViewFrame != null)
                {
                    view.LayoutItem.LayoutIndex = index;
                    viewFrame.LayoutItems.Add(view.LayoutItem);
                    index++;
                }
            }

            var viewState = viewCacheService.FindView(new ViewId(viewFrame.Id.Value, viewFrame.ServerId));
            // The version is taken from the view cache when the view is cached, so the edit is
            // sent against the version the client last received. Otherwise the cloned frame keeps
            // its own version.
            viewFrame.Version = viewState?.Version ?? viewFrame.Version;
            return await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Name;
                model.Message = Properties.Resources.Views_UpdatingSequence;
                // Any exception from the request shows the edit-failed message in the progress
                // dialog.
                model.AddErrorMessage<Exception>(Properties.Resources.Views_EditView_Failed);
                Log.Info("Editing view {0}", viewFrame.Name);

                var frameDto = DtoConverter.Convert(viewFrame);
                // The cancellation token from the progress dialog is passed on to the server call.
                await viewFacade.EditAsync(frameDto, ct);
                return true;
            }, UserInteractionTelemetryResources.UpdatingSequence);
        }

        private async Task<bool> AddAsync()
        {
            // Builds the frame the same way as EditAsync: only entries that carry a frame are
            // kept, and they are renumbered from 0.
            var viewFrame = (SequenceViewFrame)NavigatedView.ViewFrame.Clone();
            viewFrame.LayoutItems.Clear();
            var index = 0;
            foreach (var view in ((EditSequenceViewModel)NavigatedView).Children)
            {
                if (view.LayoutItem.ViewFrame != null)
                {
                    view.LayoutItem.LayoutIndex = index;
                    viewFrame.LayoutItems.Add(view.LayoutItem);
                    index++;
                }
            }

            // The creator of a new sequence gets edit access to it in the frame that is sent.
            viewFrame.HasEditAccess = true;

            return await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Name;
                model.Message = Properties.Resources.Views_AddingView;
                model.AddErrorMessage<Exception>(Properties.Resources.Views_AddView_Failed);
                Log.Info("Adding view {0}", viewFrame.Name);

                var frameDto = DtoConverter.Convert(viewFrame);
                // parent.Id is non-null here because CanApply requires it before Apply is enabled.
                await viewFacade.AddToFolderAsync(frameDto, parent.Id.Value, ct);
                return true;
            }, UserInteractionTelemetryResources.CreatingNewView);
        }

        private void UpdateTabName()
        {
            if (itemToEdit != null)
            {
                // With more than one server, the title adds the folder's server name. That name
                // lookup may give null.
                Name = serverInformationService.HasMoreThanOneServer
                    ? Properties.Resources.AddEditView_Edit_MultiServer.FormatUI(itemToEdit.ViewFrame.Name, serverInformationService.TryGetServerInformation(parent.ServerId)?.Name)
                    : Properties.Resources.AddEditView_Edit.FormatUI(itemToEdit.ViewFrame.Name);
                return;
            }

            Name = serverInformationService.HasMoreThanOneServer
                ? Properties.Resources.AddSequenceTabViewModel_New_MultiServer.FormatUI(serverInformationService.TryGetServerInformation(parent.ServerId)?.Name)
                : Properties.Resources.AddSequenceTabViewModel_New;
        }

        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            // A server being added or removed can change whether there is more than one server,
            // and so which title format UpdateTabName uses.
            UpdateTabName();
        }

        private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // IsShowingHelpText depends on which children carry frames, so every change to
            // Children re-evaluates it.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
        }

        private void OnViewUpdated(object sender, EventArgs e)
        {
            // Checked before dispatching to avoid queuing work for an unloaded tab. It is checked
            // again inside, because the tab can unload before the queued action runs.
            if (!isLoaded)
            {
                return;
            }

            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (!isLoaded || this.NavigatedView is not EditSequenceViewModel viewModel)
                {
                    return;
                }

                foreach (var child in viewModel.Children.Where(c => c.PlayState != ViewFramePlayState.Stopped).ToList())
                {
                    // Any child that started playing is stopped again. A child showing more
                    // cameras than SequenceHelper.MaxNumberOfCameras is marked as causing an error
                    // instead.
                    child.PlayState = child.NumberOfCameras > SequenceHelper.MaxNumberOfCameras ? ViewFramePlayState.CausingError : ViewFramePlayState.Stopped;
                }
            }, DispatcherPriority.Background);
        }

        private void OnSequenceNavigated()
        {
            // Hooks the collection events only when the tab is already loaded. Otherwise OnLoaded
            // attaches them, so each event is hooked once in either order of loading and
            // navigation.
            if (this.NavigatedView is EditSequenceViewModel sequence && isLoaded)
            {
                sequence.SelectedChildren.CollectionChanged += SelectedChildrenOnCollectionChanged;
                sequence.Children.CollectionChanged += ChildrenOnCollectionChanged;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            // ViewName now resolves from the navigated frame instead of its fallbacks, so bindings
            // must re-read it along with the help text and title.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewName)));
            UpdateSelectedItemsTitle((this.NavigatedView as EditSequenceViewModel)?.SelectedChildren.Cast<ViewBase>().ToList());
        }
    }
}
