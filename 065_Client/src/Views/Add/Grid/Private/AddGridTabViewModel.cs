/*
 * Backs the tab where a user builds a new split view or edits an existing one: a single grid view
 * model is created in edit mode, navigation items are placed into its cells, and the resulting
 * grid frame is sent to the view facade as an add or an edit. Work that changes the grid is
 * funnelled through QueueNavigationAsync and then finished on the UI thread, and every editing
 * command reads and changes the NavigatedView grid's Children, SelectedChildren and
 * ViewFrame.LayoutItems together. At most one hotspot is allowed, since CanSetHotspot blocks a
 * second one and the hotspot settings properties read and write through the first HotSpotViewModel
 * child. The grid's collection events are hooked in OnLoaded or at the end of OnTabAddedAsync and
 * unhooked in OnUnloaded, and they keep the help text, selection title and digital PTZ preset list
 * current. Closing asks about unsaved changes unless the close is forced, as ApplyAsync does after
 * a successful save.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Common.UI.Customization;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.ViewSettings;
using Client.Properties;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views.Add.Private;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.HotSpot;
using Client.Views.Status;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using WindowsClientApi.Services.Views;

namespace Client.Views.Add.Grid.Private
{
    /// <summary>
    /// Tab view model for the split view editor; it is also the navigation host, so navigation
    /// items double clicked or dropped in the side tree land in the edited grid.
    /// </summary>
    internal class AddGridTabViewModel : NavigationTabViewModelBase, IAddGridTabViewModel
    {
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly ITabService tabService;
        private readonly IViewFacade viewFacade;
        private readonly IProgressService progressService;
        private readonly IViewCacheService viewCacheService;
        private readonly IViewModelService viewModelService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Folder that a new view is added to, and whose server id filters navigation and names the
        /// tab; it falls back to the edited item's parent folder.
        /// </summary>
        private readonly FolderViewFrame parent;
        /// <summary>
        /// Layout item being edited, or null when a new split view is created; this choice decides
        /// between EditAsync and AddAsync and between the two unsaved change checks.
        /// </summary>
        private readonly LayoutItem itemToEdit;

        /// <summary>
        /// Name and deep-cloned layout items captured when the grid is first built, compared
        /// against in OnTabRemoving to detect unsaved edits.
        /// </summary>
        private string originalName;
        private IReadOnlyList<LayoutItem> originalLayoutItems;

        /// <summary>
        /// Set on the first OnLoaded; isLoaded tracks whether the tab is currently loaded, so
        /// OnTabAddedAsync can tell whether it must hook the grid's collection events itself.
        /// </summary>
        private bool isInitialized;
        private bool isLoaded;

        /// <summary>
        /// Grid layouts offered to the user, filled once in the constructor from
        /// DefaultGridConfigurations.
        /// </summary>
        public IConcurrentObservableCollection<GridConfigurationViewModel> Templates { get; } = new ConcurrentObservableCollection<GridConfigurationViewModel>();

        public AddGridTabViewModel(ICameraNavigationGroupPlugin cameraNavigationGroupPlugin, IViewNavigationGroupPlugin viewNavigationGroupPlugin, IComponentWebViewNavigationGroupPlugin componentWebViewNavigationGroupPlugin, IViewService viewService, IServerInformationService serverInformationService, ITabService tabService, IViewFacade viewFacade, IProgressService progressService, IAggregatedTimelineViewModel aggregatedTimelineViewModel, IUserPermissionsCacheService permissionsCache, IViewCacheService viewCacheService, IDispatcherService dispatcherService, INavigationHotkeyService navigationHotkeyService, IViewModelService viewModelService, INavigationViewModel navigationViewModel, IBreadcrumbBarViewModel breadcrumbBarViewModel, IGeneralUserSettings generalUserSettings, FolderViewFrame parent, LayoutItem itemToEdit, CA.Core.Telemetering.ITelemetryConfigurationService telemetryConfigurationService, ICustomizationClientSettings clientSettings)
            : base(navigationHotkeyService, aggregatedTimelineViewModel, dispatcherService, permissionsCache, viewModelService, breadcrumbBarViewModel, generalUserSettings, navigationViewModel, telemetryConfigurationService, clientSettings)
        {
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.tabService = tabService;
            this.viewFacade = viewFacade;
            this.progressService = progressService;
            this.viewCacheService = viewCacheService;
            this.viewModelService = viewModelService;
            this.dispatcherService = dispatcherService;

            // When no parent folder is passed, itemToEdit must be given, because its Parent is
            // read and cast to a folder.
            this.parent = parent ?? (FolderViewFrame) itemToEdit.Parent;
            this.itemToEdit = itemToEdit;

            IconTemplateKey = IconKeys.AddSplitViewIconTemplate;

            // The editor switches off playback, hotspot navigation, drop replace, double click
            // navigation, the view context menu and navigated-to handling, so the grid stays a
            // static layout surface while being edited.
            NavigationConfiguration.IsPlaybackNavigationEnabled = false;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            NavigationConfiguration.IsDropReplaceEnabled = false;
            NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled = false;
            NavigationConfiguration.IsViewContextMenuEnabled = false;
            NavigationConfiguration.IsNavigatedToEnabled = false;
            // The camera group on the folder's server is expanded first, so cameras are ready to
            // be placed into cells.
            NavigationConfiguration.InitialGroupToExpand = new Tuple<ServerId, INavigationGroupPlugin>(
                this.parent?.ServerId ?? itemToEdit.ServerId,
                cameraNavigationGroupPlugin);

            ApplyCommand = new RelayCommandAsync(ApplyAsync, CanApply);
            CloseCommand = new RelayCommandAsync(() => tabService.RemoveTabAsync(this, false));
            DeleteCommand = new RelayCommand(DeleteSelectedViews, IsAnyViewSelected);
            // Set hotspot needs exactly one selected cell that is not already a hotspot, and no
            // hotspot anywhere in the grid.
            SetHotspotCommand = new RelayCommandAsync(SetHotspotAsync, () => IsOneViewSelected(out var view) && view is not HotSpotViewModel && CanSetHotspot());
            RemoveHotspotCommand = new RelayCommandAsync(RemoveHotspotAsync, () => IsOneViewSelected(out var view) && view is HotSpotViewModel);
            // Adding a new hotspot needs nothing selected, no existing hotspot and at least one
            // free 1x1 position under the selected template.
            AddHotspotCommand = new RelayCommandAsync(AddHotspotAsync, () => NavigatedView is GridViewModel gridViewModel && !IsAnyViewSelected() && CanSetHotspot() && GridHelper.TryFindEmptyPosition(gridViewModel.Children, SelectedTemplate, new Size(1, 1), out _));
            SetDynamicHotspotCommand = new RelayCommandAsync(SetDynamicHotspotAsync);
            AddDynamicHotspotCommand = new RelayCommandAsync(AddDynamicHotspotAsync);

            DigitalPtzPresets = new ConcurrentObservableCollection<DigitalPreset>();
            // Default requested size of 6 by 6 for newly placed views; FindBestSize is asked for
            // this size, and selecting a single cell later overwrites it with that cell's size.
            RequestedSize = new Size(6, 6);

            // Web view components are limited to the parent folder's server.
            componentWebViewNavigationGroupPlugin.FilterOnServerId = this.parent.ServerId;

            UpdateTabName();

            Templates.AddRange(DefaultGridConfigurations.GetGridConfigurations());
            // The dynamic template is picked by default; Set is called directly so that the
            // SelectedTemplate setter, which would queue a grid reconfiguration before any grid
            // exists, is bypassed.
            var dynamicTemplate = Templates.FirstOrDefault(t => t.GridConfigurationMode == GridConfigurationMode.Dynamic);
            Set(dynamicTemplate, nameof(SelectedTemplate));

            // An empty or null ViewName makes Validate fail, which disables ApplyCommand through
            // CanApply.
            RegisterValidators(() => ViewName, new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterNameForTheSplitView));

            SetNavigationPlugins(viewNavigationGroupPlugin, cameraNavigationGroupPlugin, componentWebViewNavigationGroupPlugin);

            SelectedItemsTitle = Resources.Views_SelectItemToConfigure;
            SelectedItemsTitleToolTip = Resources.Views_SelectItemToConfigure;
        }

        /// <summary>
        /// Fallback range and default values shown for hotspot cell counts when no hotspot frame
        /// supplies its own values.
        /// </summary>
        public int MinimumCellCountLimit => 1;

        public int MaximumCellCountLimit => 144;

        public int DefaultCellCount => 9;

        /// <summary>
        /// Countdown limits; the countdown setters below ignore any value below zero even though
        /// this minimum is -1.
        /// </summary>
        public int MinimumCountdownLimit => -1;

        public int MaximumCountdownLimit => 999;

        public int DefaultCountdownValue => 15;

        /// <summary>
        /// Visibility fallback equals the remove countdown default, so both show 15 when no hotspot
        /// exists.
        /// </summary>
        public int CountdownVisibilityLimit => DefaultCountdownValue;

        public override string HelpTopic => "split-view";

        /// <summary>
        /// Ignore identifier, returned so the tab is set apart from ordinary tabs by whatever reads
        /// TabIdentifier.
        /// </summary>
        public override TabIdentifier Identifier => TabIdentifier.Ignore;

        public override string TelemetryName => UserInteractionTelemetryResources.NewOrEditSplitView;

        public override string AutomationId => "split_view";

        public ICommand ApplyCommand { get; }

        public ICommand CloseCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand SetHotspotCommand { get; }

        public ICommand RemoveHotspotCommand { get; }

        public ICommand AddHotspotCommand { get; }

        public ICommand SetDynamicHotspotCommand { get; }

        public ICommand AddDynamicHotspotCommand { get; }

        /// <summary>
        /// True while the grid holds a hotspot; set when one is created or replaced in and cleared
        /// when it is removed or deleted.
        /// </summary>
        public bool IsHotspotAdded
        {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// Each hotspot setting below proxies the frame of the first HotSpotViewModel child; with
        /// no hotspot the getter returns a default and the setter does nothing, so values typed
        /// before a hotspot exists are not stored but are still read back as defaults when a
        /// hotspot frame is built.
        /// </summary>
        public bool IsDynamicHotspot
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.IsDynamicHotspot ?? false;
            set
            {
                if (GetHotspotViewModelFromNavigatedView() is { } hotspotViewModel)
                {
                    hotspotViewModel.ViewFrame.IsDynamicHotspot = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsDynamicHotspot)));
                }
            }
        }

        /// <summary>
        /// Null from the frame falls back to the 1 cell limit, so a frame without a minimum shows
        /// 1.
        /// </summary>
        public int? MinimumCellCount
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.MinimumCellCount ?? MinimumCellCountLimit;
            set
            {
                if (GetHotspotViewModelFromNavigatedView() is { } hotspotViewModel)
                {
                    hotspotViewModel.ViewFrame.MinimumCellCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MinimumCellCount)));
                }
            }
        }

        /// <summary>
        /// Null from the frame falls back to the 144 cell limit.
        /// </summary>
        public int? MaximumCellCount
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.MaximumCellCount ?? MaximumCellCountLimit;
            set
            {
                if (GetHotspotViewModelFromNavigatedView() is { } hotspotViewModel)
                {
                    hotspotViewModel.ViewFrame.MaximumCellCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaximumCellCount)));
                }
            }
        }

        /// <summary>
        /// Negative values are dropped, while null passes because a null int? compared with 0 is
        /// false.
        /// </summary>
        public int? CountdownRemoveView
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.CountdownRemoveView ?? DefaultCountdownValue;
            set
            {

                if (value < 0)
                {
                    return;
                }

                if (GetHotspotViewModelFromNavigatedView() is { } hotspotViewModel)
                {
                    hotspotViewModel.ViewFrame.CountdownRemoveView = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(CountdownRemoveView)));

                    // Visibility may not exceed the remove countdown: with visibility 15 and
                    // remove set to 10, visibility is lowered to 10 and both changes are raised.
                    if (hotspotViewModel.ViewFrame.CountdownVisibility > value)
                    {
                        hotspotViewModel.ViewFrame.CountdownVisibility = value;
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(CountdownVisibility)));

                    }
                }
            }
        }

        /// <summary>
        /// Negative values are ignored; this setter does not check the value against
        /// CountdownRemoveView.
        /// </summary>
        public int? CountdownVisibility
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.CountdownVisibility ?? CountdownVisibilityLimit;
            set
            {

                if (value < 0)
                {
                    return;
                }

                if (GetHotspotViewModelFromNavigatedView() is { } hotspotViewModel)
                {
                    hotspotViewModel.ViewFrame.CountdownVisibility = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(CountdownVisibility)));
                }
            }
        }

        /// <summary>
        /// The three flags below raise no change notification of their own, unlike the cell count
        /// and countdown setters.
        /// </summary>
        public bool MuteIncomingAudio
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.MuteIncomingAudio ?? false;
            set
            {
                var viewModel = GetHotspotViewModelFromNavigatedView();
                if (viewModel != null)
                {
                    viewModel.ViewFrame.MuteIncomingAudio = value;
                }
            }
        }
        public bool AllowManualClickNavigation
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.AllowManualClickNavigation ?? false;
            set
            {
                var viewModel = GetHotspotViewModelFromNavigatedView();
                if (viewModel != null)
                {
                    viewModel.ViewFrame.AllowManualClickNavigation = value;
                }
            }
        }
        public bool AllowHotkeyNavigation
        {
            get => GetHotspotViewModelFromNavigatedView()?.ViewFrame.AllowHotkeyNavigation ?? false;
            set
            {
                var viewModel = GetHotspotViewModelFromNavigatedView();
                if (viewModel != null)
                {
                    viewModel.ViewFrame.AllowHotkeyNavigation = value;
                }
            }
        }

        /// <summary>
        /// Changing the template queues a reconfiguration of the current grid; null and the same
        /// template are ignored so the grid is not rebuilt for nothing.
        /// </summary>
        public GridConfigurationViewModel SelectedTemplate
        {
            get => Get<GridConfigurationViewModel>();
            set
            {
                if (value == SelectedTemplate || value == null)
                {
                    return;
                }

                Set(value);

                // The reconfiguration runs in the navigation queue so it does not overlap the
                // initial grid build or item additions, and any fault crashes instead of being
                // lost.
                _ = QueueNavigationAsync(async () =>
                {
                    if (NavigatedView is GridViewModel gridViewModel)
                    {
                        GridHelper.UpdateGridConfiguration(gridViewModel, value);
                    }

                    // After the layout changes, position and size are refreshed and command states
                    // re-queried at ContextIdle, once the UI has finished handling the change.
                    await dispatcherService.DispatchOnUIThreadAsync(() =>
                    {
                        NavigatedView?.RefreshPositionAndSize();
                        CommandManager.InvalidateRequerySuggested();
                    }, DispatcherPriority.ContextIdle);
                }).CrashOnFaulted();
            }
        }

        /// <summary>
        /// Help text shows when no cell holds a view frame; while the first view loads it is
        /// hidden, and before the grid exists the edited item's layout items decide, so an edited
        /// split view with content does not flash the hint.
        /// </summary>
        public bool IsShowingHelpText
        {
            get
            {
                if (IsLoadingInitialView)
                {
                    return false;
                }

                if (NavigatedView is ContainerViewBase containerViewBase)
                {
                    return containerViewBase.Children.All(c => c?.ViewFrame == null);
                }

                if (itemToEdit?.ViewFrame is ContainerViewFrame containerViewFrame)
                {
                    return !containerViewFrame.LayoutItems.Any() || containerViewFrame.LayoutItems.All(c => c?.ViewFrame == null);
                }

                return true;
            }
        }

        /// <summary>
        /// The override raises IsShowingHelpText as well, because that getter reads
        /// IsLoadingInitialView.
        /// </summary>
        public override bool IsLoadingInitialView
        {
            get => base.IsLoadingInitialView;
            set
            {
                base.IsLoadingInitialView = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            }
        }

        /// <summary>
        /// Cell size in grid units that FindBestSize is asked to fit when items or hotspots are
        /// placed.
        /// </summary>
        public Size RequestedSize
        {
            get => Get<Size>();
            set => Set(value);
        }

        public string ViewName
        {
            // Name comes from the live grid first, then from the edited item, then a unique new
            // name in the parent folder, and finally an empty string, which fails validation.
            get => NavigatedView?.ViewFrame?.Name ?? itemToEdit?.ViewFrame.Name ?? parent?.GetUniqueViewFrameName(Resources.Views_New_GridViewFrameName) ?? string.Empty;
            set
            {
                // Only a grid frame that already has a name is renamed; the change event is raised
                // in every case so bindings read the fallback chain again.
                if (NavigatedView?.ViewFrame?.Name != null)
                {
                    NavigatedView.ViewFrame.Name = value;
                }

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewName)));
            }
        }

        /// <summary>
        /// Choosing a preset stores it on the first selected cell's grid layout item and as that
        /// view's initial digital PTZ preset; without a grid or with a null value only the property
        /// itself is set.
        /// </summary>
        public DigitalPreset DigitalPtzPreset
        {
            get => Get<DigitalPreset>();
            set
            {
                if (NavigatedView is not GridViewModel grid || value == null)
                {
                    Set(value);
                    return;
                }

                var view = grid.SelectedChildren.FirstOrDefault() as ViewBase;
                if (view?.LayoutItem is GridLayoutItem gridLayoutItem)
                {
                    gridLayoutItem.Preset = value;
                    view.InitialDigitalPtzPreset = value;
                }

                Set(value);
            }
        }

        public bool IsDigitalPtzPresetEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<DigitalPreset> DigitalPtzPresets
        {
            get => Get<IConcurrentObservableCollection<DigitalPreset>>();
            set => Set(value);
        }

        /// <summary>
        /// Every navigated view has interaction disabled, so cells in the editor are arranged and
        /// selected rather than operated.
        /// </summary>
        public override ViewBase NavigatedView
        {
            get => base.NavigatedView;
            set
            {
                if (value != null)
                {
                    value.IsInteractionDisabled = true;
                }

                base.NavigatedView = value;
            }
        }

        /// <summary>
        /// True when any child of the grid is selected, including default grid cells;
        /// IsAnyViewSelected leaves those out.
        /// </summary>
        public bool IsItemsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string SelectedItemsTitle
        {
            get => Get<string>();
            set => Set(value);
        }

        public string SelectedItemsTitleToolTip
        {
            get => Get<string>();
            set => Set(value);
        }

        #region ITabViewModel

        /// <summary>
        /// Builds the edited grid once per tab: if a view is already navigated, as when the tab is
        /// added again, nothing is rebuilt.
        /// </summary>
        public override async Task OnTabAddedAsync()
        {
            await base.OnTabAddedAsync();

            if (NavigatedView != null)
            {
                Log.Debug("NavigatedView already set");
                return;
            }

            // The grid is created from the parent folder and edited item, provided as an edit mode
            // GridViewModel and navigated to, all inside the navigation queue with its second
            // argument set to true.
            await QueueNavigationAsync(async () =>
                {
                    var gridViewModel = (GridViewModel) await viewModelService.ProvideAsync(new ViewGroupLayoutItem(GridHelper.CreateGrid(parent, itemToEdit)), null, TabId);
                    gridViewModel.IsEditMode = true;

                    // Original name and cloned non-default layout items are kept as the baseline
                    // that OnTabRemoving compares against.
                    originalName = gridViewModel.ViewFrame.Name;
                    originalLayoutItems = gridViewModel.Children.Where(c => !GridHelper.IsDefaultGrid(c)).Select(c => (LayoutItem) c.LayoutItem.Clone()).ToList();

                    if (itemToEdit != null)
                    {
                        // For an edited view, the first template is selected whose placeholder
                        // count equals the number of layout items and which has a placeholder
                        // matching every grid layout item's row, column, width and height; e.g.
                        // four items filling the four placeholders of a 2x2 template select it,
                        // while any item with no matching placeholder keeps the dynamic default.
                        var matchingTemplate = Templates.FirstOrDefault(t => originalLayoutItems.Count == t.Placeholders.Count && originalLayoutItems.All(i =>
                        {
                            if (!(i is GridLayoutItem gridLayoutItem)) return false;
                            var matchingPlaceHolder = DefaultGridConfigurations.GetMatchingPlaceHolder(t, gridLayoutItem.Row, gridLayoutItem.Column, gridLayoutItem.Width, gridLayoutItem.Height);
                            return matchingPlaceHolder != null;
                        }));
                        if (matchingTemplate != null)
                        {
                            Set(matchingTemplate, nameof(SelectedTemplate));
                        }
                    }

                    // Status view models and layout indexes are brought in line with the chosen
                    // template before the grid is shown.
                    GridHelper.RepairStatusViewModels(gridViewModel, SelectedTemplate);
                    GridHelper.UpdateLayoutIndexAfterConfiguration(gridViewModel, SelectedTemplate);
                    Navigate(gridViewModel);
                },
                true);

            IsHotspotAdded = GetHotspotViewModelFromNavigatedView() != null;

            // Runs at Send priority on the UI thread; collection events are hooked here only if
            // the tab was already loaded, because OnLoaded hooks them only when a grid exists at
            // that time.
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (NavigatedView is GridViewModel gridViewModel && isLoaded)
                {
                    gridViewModel.Children.CollectionChanged += ChildrenOnCollectionChanged;
                    gridViewModel.SelectedChildren.CollectionChanged += SelectedChildrenOnCollectionChanged;
                }

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
                UpdateIsItemsSelected();

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewName)));
                CommandManager.InvalidateRequerySuggested();
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Returns whether the tab may close; forced closes, and closes when no grid is shown, go
        /// straight to the base check.
        /// </summary>
        public override bool OnTabRemoving(bool isForced = false)
        {
            if (isForced || NavigatedView is not GridViewModel grid)
            {
                return base.OnTabRemoving(isForced);
            }

            // Nothing to lose: a new view with no filled cell, or an edited view whose name and
            // layout match the baseline.
            if ((this.itemToEdit == null && grid.Children.All(c => c.ViewFrame == null)) || (this.itemToEdit != null && originalName == grid.ViewFrame.Name && !GridHelper.IsChanged(originalLayoutItems, grid)))
            {
                return base.OnTabRemoving(false);
            }

            // When the changes could be saved, the user picks Yes, No or Cancel; otherwise only a
            // discard warning with OK or Cancel is shown.
            if (CanApply())
            {
                var result = viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.Tab_Closing_UnsavedChanges_Question,
                    Name,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question, UserInteractionTelemetryResources.SaveChangesBeforeLeaving);

                switch (result)
                {
                    // Yes keeps the tab open for now and starts saving; ApplyAsync closes the tab
                    // with a forced removal if saving succeeds.
                    case MessageBoxResult.Yes:
                        ApplyAsync().CrashOnFaulted();
                        return false;
                    case MessageBoxResult.No:
                        return true;
                    case MessageBoxResult.Cancel:
                        return false;
                }
            }

            var noSaveResult = viewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.Tab_Closing_UnsavedChanges_Warning,
                Name,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Warning, UserInteractionTelemetryResources.ClosingThisTabWillDiscardChanges);

            return noSaveResult == MessageBoxResult.OK;
        }

        /// <summary>
        /// Hooks view updates, server changes and the grid's collection events for the time the tab
        /// is loaded; OnUnloaded undoes each subscription.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            isLoaded = true;

            UpdateTreeViewMode(true, false);

            viewModelService.ViewUpdated += OnViewUpdated;

            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
            // Tab name is refreshed on load because the number of servers, and so the name format,
            // may have changed while unloaded.
            UpdateTabName();

            if (NavigatedView is GridViewModel gridViewModel)
            {
                gridViewModel.Children.CollectionChanged += ChildrenOnCollectionChanged;
                gridViewModel.SelectedChildren.CollectionChanged += SelectedChildrenOnCollectionChanged;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));

            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
        }

        /// <summary>
        /// Unhooks the handlers added in OnLoaded so an unloaded tab no longer reacts to services
        /// or grid changes.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            isLoaded = false;

            viewModelService.ViewUpdated -= OnViewUpdated;
            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;

            if (NavigatedView is not GridViewModel gridViewModel)
            {
                return;
            }

            gridViewModel.Children.CollectionChanged -= ChildrenOnCollectionChanged;
            gridViewModel.SelectedChildren.CollectionChanged -= SelectedChildrenOnCollectionChanged;
        }

        #endregion

        /// <summary>
        /// Entry point for items from the navigation tree; null is ignored, and the work is queued
        /// so it runs after any pending grid build or template change.
        /// </summary>
        public void AddItems(IEnumerable<object> items)
        {
            if (items == null)
            {
                return;
            }

            _ = QueueNavigationAsync(async () =>
            {
                if (!(NavigatedView is GridViewModel grid))
                {
                    return;
                }

                // If any non-default cell is empty, items fill empty cells; otherwise new cells
                // are created for them.
                if (grid.Children.Any(c => c.ViewFrame == null && !GridHelper.IsDefaultGrid(c)))
                {
                    await AddReplaceItemsAsync(items);
                }
                else
                {
                    await AddItemsAsync(items);
                }
            }).CrashOnFaulted();
        }

        /// <summary>
        /// Double-clicked navigation items are added to the grid instead of being navigated to.
        /// </summary>
        protected override void OnDoubleClick(object sender, DoubleClickEventArgs e)
        {
            AddItems(e.Items);
        }

        /// <summary>
        /// Only the first navigation is accepted, and only for an edit mode view, so the grid built
        /// in OnTabAddedAsync is never replaced by another view.
        /// </summary>
        protected override bool OnNavigatingToView(ViewBase view)
        {
            if (NavigatedView == null)
            {
                return view?.IsEditMode ?? false;
            }

            return false;
        }

        /// <summary>
        /// Left empty, so nothing is done when the base class asks to reset selection.
        /// </summary>
        protected override void ResetSelection()
        {
        }

        /// <summary>
        /// Replaces one cell with the dropped or added item; hotspot cells keep their hotspot and
        /// only get a new initial view.
        /// </summary>
        protected override async Task ReplaceAsync(ReplaceData data)
        {
            if (data == null)
            {
                return;
            }

            if (!(NavigatedView is GridViewModel grid))
            {
                return;
            }

            if (data.ViewToReplace is HotSpotViewModel hotSpot)
            {
                await SetInitialHotspotViewAsync(data, hotSpot, grid);
                return;
            }

            // The base class provides the new view in data.CreatedView; a null result means
            // nothing changed in the grid.
            await base.ReplaceAsync(data);

            var createdView = data.CreatedView;
            if (createdView == null)
            {
                return;
            }

            // The frame's layout items are swapped as well as the children so the saved layout
            // matches what is shown, and the new view becomes the only selection.
            grid.ViewFrame.LayoutItems.Replace(data.ViewToReplace.LayoutItem, createdView.LayoutItem);

            grid.SelectedChildren.Clear();
            grid.SelectedChildren.Add(createdView);

            GridHelper.RepairStatusViewModels(grid, SelectedTemplate);
        }

        /// <summary>
        /// Fills empty cells one item per cell, preferring selected empty cells and otherwise the
        /// empty cell with the lowest LayoutIndex.
        /// </summary>
        private async Task AddReplaceItemsAsync(IEnumerable<object> items)
        {
            if (!(items?.Any() ?? false) || !(NavigatedView is GridViewModel grid))
            {
                return;
            }

            ViewBase viewToSelect = null;

            foreach (var item in items)
            {
                // Empty cells are looked up afresh for each item, since the previous ReplaceAsync
                // filled one.
                var selectedPlaceholder = grid.SelectedChildren.Where(c => c is ViewBase).Cast<ViewBase>().OrderBy(c => c.LayoutItem.LayoutIndex).FirstOrDefault(c => c.ViewFrame == null && !GridHelper.IsDefaultGrid(c)); // Get first empty selected view.
                if (selectedPlaceholder == null)
                {
                    selectedPlaceholder = grid.Children.OrderBy(c => c.LayoutItem.LayoutIndex).FirstOrDefault(c => c.ViewFrame == null && !GridHelper.IsDefaultGrid(c)); // Get first empty view.
                }

                // Stops at the first item with no empty cell left: e.g. three items and two empty
                // cells place two and drop the third, and the check runs before the item type is
                // checked.
                if (selectedPlaceholder == null)
                {
                    break;
                }

                // Skips anything that is not a navigation item, folders, null frames and frames
                // that would create a circular reference with this grid.
                if (item is not NavigationItem navigationItem || navigationItem.ViewFrame is FolderViewFrame)
                {
                    continue;
                }

                var viewFrame = navigationItem.ViewFrame;
                if (viewFrame?.CheckForCircularReferences(grid.ViewFrame) ?? true) continue;

                var replaceData = new ReplaceData(selectedPlaceholder, navigationItem);
                await ReplaceAsync(replaceData);

                // The last item that produced a view is selected and focused at the end.
                viewToSelect = replaceData.CreatedView ?? viewToSelect;
            }

            if (viewToSelect == null)
            {
                return;
            }

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                grid.SelectedChildren.Clear();
                grid.SelectedChildren.Add(viewToSelect);
                Keyboard.Focus(grid.View.Element);
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Creates new cells for navigation items, each placed at the next free 1x1 position and
        /// sized by FindBestSize against RequestedSize.
        /// </summary>
        private async Task AddItemsAsync(IEnumerable<object> items)
        {
            if ((!items?.Any() ?? true) || !(NavigatedView is GridViewModel grid))
            {
                return;
            }

            var filteredItems = items.OfType<NavigationItem>().Where(navigationItem => navigationItem.ViewFrame is not FolderViewFrame).ToList();
            // Only when the grid holds nothing but default cells and more than one item is added
            // is RequestedSize recomputed from a near-square arrangement of the items.
            if (filteredItems is { Count: > 0 } && grid.Children.All(GridHelper.IsDefaultGrid) && filteredItems.Count > 1)
            {
                // E.g. 5 items: gridSize ceil(sqrt 5) is 3, rowCount ceil(5/3) is 2, columnCount
                // ceil(5/2) is 3; with a 6x6 template the size becomes floor(6/3) = 2 by
                // floor(6/2) = 3, each clamped between 1 and the template's count.
                var gridSize = (int)Math.Ceiling(Math.Sqrt(filteredItems.Count));
                var rowCount = (int)Math.Ceiling((double)filteredItems.Count / gridSize);
                var columnCount = (int)Math.Ceiling((double)filteredItems.Count / rowCount);

                DefaultGridConfigurations.GetRowsAndColumns(SelectedTemplate, out var selectedTotalRows, out var selectedTotalColumns);
                RequestedSize = new Size(Math.Max(Math.Min(Math.Floor((double)selectedTotalRows / columnCount), selectedTotalRows), 1), Math.Max(Math.Min(Math.Floor((double)selectedTotalColumns / rowCount), selectedTotalColumns), 1));
            }

            var views = new List<ViewBase>();
            // Local copy of the children receives each new view at once so later position searches
            // see earlier placements before the grid itself is updated on the UI thread.
            var children = grid.Children.ToList();
            // New cells get layout indexes that continue after the existing non-default cells.
            var index = grid.Children.Count(c => !GridHelper.IsDefaultGrid(c));
            foreach (var item in filteredItems)
            {
                // Stops when no free position remains or no size fits; skipped items keep their
                // index free because index only increments on placement.
                if (!GridHelper.TryFindEmptyPosition(children, SelectedTemplate, new Size(1, 1), out var position))
                {
                    break;
                }

                var size = GridHelper.FindBestSize(children, SelectedTemplate, position, RequestedSize);
                if (size == null)
                {
                    break;
                }

                var viewFrame = item.ViewFrame;
                if (viewFrame?.CheckForCircularReferences(grid.ViewFrame) ?? true) continue;

                var layoutItem = new GridLayoutItem(viewFrame, (int)position.X, (int)position.Y, (int)size.Value.Width, (int)size.Value.Height, index++);

                var view = await viewModelService.ProvideAsync(layoutItem, grid, TabId);
                if (view == null) continue;

                views.Add(view);
                children.Add(view);
            }

            if (!views.Any())
            {
                return;
            }

            // Views are added to Children and to the frame's layout items together on the UI
            // thread, then selected as a group and focused.
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                foreach (var view in views)
                {
                    grid.Children.Add(view);
                    grid.ViewFrame.LayoutItems.Add(view.LayoutItem);
                }

                GridHelper.RepairStatusViewModels(grid, SelectedTemplate);

                grid.SelectedChildren.Clear();
                grid.SelectedChildren.AddRange(views);
                Keyboard.Focus(grid.View.Element);
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Puts a dropped camera or view into an existing hotspot cell by building a new hotspot
        /// frame with the current hotspot settings and the item as its initial layout item.
        /// </summary>
        private async Task SetInitialHotspotViewAsync(ReplaceData data, HotSpotViewModel hotspot, GridViewModel gridViewModel)
        {
            var viewFrame = new HotspotViewFrame(null, null, hotspot.ViewFrame.ServerId, IsDynamicHotspot, MinimumCellCount, MaximumCellCount, CountdownRemoveView, CountdownVisibility, MuteIncomingAudio, AllowManualClickNavigation, AllowHotkeyNavigation);
            if (data.Camera != null)
            {
                // Cameras get a new camera frame named after the camera; view items keep their
                // frame id, server id and frame.
                viewFrame.InitialLayoutItem = new HotspotLayoutItem(new CameraViewFrame(data.Camera.ServerId) { Camera = data.Camera, Name = data.Camera.Name });
            }
            else if (data.ViewItem != null)
            {
                viewFrame.InitialLayoutItem = new HotspotLayoutItem(null, null, hotspot.ViewFrame.ServerId)
                {
                    ViewFrameId = data.ViewItem.LayoutItem.ViewFrameId,
                    ViewServerId = data.ViewItem.LayoutItem.ViewServerId,
                    ViewFrame = data.ViewItem.ViewFrame
                };
            }
            else
            {
                Log.Warn("Unable to set initial hotspot viewframe");
                return;
            }

            // The new cell reuses the old hotspot's column, row, size and layout index so it takes
            // the same place.
            var layoutItem = (GridLayoutItem) hotspot.LayoutItem;

            var gridLayoutItem = new GridLayoutItem(viewFrame, layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height, layoutItem.LayoutIndex);

            var view = await viewModelService.ProvideAsync(gridLayoutItem, gridViewModel, TabId);
            if (view == null) return;

            // The new view replaces the old hotspot in both the layout items and the children,
            // keeping the old position in each list.
            IsHotspotAdded = true;
            view.IsSelected = true;
            gridViewModel.ViewFrame.LayoutItems.Replace(hotspot.LayoutItem, view.LayoutItem);
            gridViewModel.Children.Replace(hotspot, view);

            GridHelper.RepairStatusViewModels(gridViewModel, SelectedTemplate);
        }

        /// <summary>
        /// Tab title shows the edited view's name, or a new view label, plus the parent server's
        /// name when more than one server is known.
        /// </summary>
        private void UpdateTabName()
        {
            if (itemToEdit != null)
            {
                Name = serverInformationService.HasMoreThanOneServer ? CA.Core.Properties.ResourcesExtension.FormatUI(Resources.AddEditView_Edit_MultiServer, itemToEdit.ViewFrame.Name, serverInformationService.TryGetServerInformation(parent.ServerId)?.Name) : CA.Core.Properties.ResourcesExtension.FormatUI(Resources.AddEditView_Edit, itemToEdit.ViewFrame.Name);
            }
            else
            {
                Name = serverInformationService.HasMoreThanOneServer ? CA.Core.Properties.ResourcesExtension.FormatUI(Resources.AddGridTabViewModel_New_MultiServer, serverInformationService.TryGetServerInformation(parent.ServerId)?.Name) : Resources.AddGridTabViewModel_New;
            }
        }

        /// <summary>
        /// Saving needs a valid name, a parent folder with an id, a grid, and at least one cell
        /// whose layout item has a view frame.
        /// </summary>
        private bool CanApply()
        {
            return Validate() && parent?.Id != null && NavigatedView is GridViewModel gridViewModel && gridViewModel.Children.Any(c => c?.LayoutItem?.ViewFrame != null);
        }

        /// <summary>
        /// Without edit access on the edited view the tab is closed at once with a forced removal;
        /// otherwise a successful add or edit closes it the same way, which skips the unsaved
        /// change prompt.
        /// </summary>
        private async Task ApplyAsync()
        {
            if (this.itemToEdit?.ViewFrame.HasEditAccess == false)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.NoPermissionToEditView, Name, MessageBoxButton.OK, MessageBoxImage.Hand, UserInteractionTelemetryResources.NoPermissionToEditView);
                await tabService.RemoveTabAsync(this, true);
                return;
            }

            if (!Validate())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.ValidationRuleMessage_EnterNameForTheSplitView, Name, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.EnterANameForTheSplitView);
                return;
            }

            var creationResult = this.itemToEdit != null ? await EditAsync() : await AddAsync();

            if (creationResult)
            {
                await tabService.RemoveTabAsync(this, true);
            }
        }

        /// <summary>
        /// Saves an edited split view from a clone of the grid frame whose layout items are rebuilt
        /// from the non-default children.
        /// </summary>
        private async Task<bool> EditAsync()
        {
            var viewFrame = (GridViewFrame) NavigatedView.ViewFrame.Clone();
            viewFrame.LayoutItems.Clear();

            var index = 0;
            // Layout indexes are renumbered from 0 without gaps in Children order, and the new
            // index is written onto the live layout items too; e.g. cells with indexes 0, 2 and 5
            // become 0, 1 and 2.
            foreach (var viewModel in ((GridViewModel) NavigatedView).Children)
            {
                if (!GridHelper.IsDefaultGrid(viewModel))
                {
                    viewModel.LayoutItem.LayoutIndex = index;
                    viewFrame.LayoutItems.Add(viewModel.LayoutItem);
                    index++;
                }
            }

            // Grid config is derived from the layout items and the layout items are then updated
            // from that config, in that order.
            viewFrame.UpdateGridConfig(viewFrame.LayoutItems);
            viewFrame.UpdateLayoutItems(viewFrame.GridConfig);

            // Version is taken from the cached view when found so the edit is sent against the
            // latest known version, otherwise the frame's own version is kept.
            viewFrame.Version = viewCacheService.FindView(new ViewId(viewFrame.Id!.Value, viewFrame.ServerId))?.Version ?? viewFrame.Version;

            return await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Name;
                model.Message = Resources.Views_UpdatingSplitView;
                model.AddErrorMessage<Exception>(Resources.Views_EditView_Failed);

                var viewFrameDto = DtoConverter.Convert(viewFrame);
                var hotspotViewFrame = GetHotspotViewModelFromNavigatedView()?.ViewFrame;
                // A hotspot frame that already has an id is saved before the grid; one without an
                // id is not edited separately.
                if (hotspotViewFrame != null)
                {
                    if (hotspotViewFrame.Id != null)
                    {
                        var hotspotViewFrameDto = DtoConverter.Convert(hotspotViewFrame);
                        await viewFacade.EditAsync(hotspotViewFrameDto, ct);
                    }
                }

                await viewFacade.EditAsync(viewFrameDto, ct);

                return true;
            }, UserInteractionTelemetryResources.UpdatingSplitView);
        }

        /// <summary>
        /// Creates a new split view in the parent folder, with layout items renumbered the same way
        /// as in EditAsync and edit access granted to the creator.
        /// </summary>
        private async Task<bool> AddAsync()
        {
            var viewFrame = (GridViewFrame)NavigatedView.ViewFrame.Clone();
            viewFrame.LayoutItems.Clear();

            var index = 0;
            foreach (var viewModel in ((GridViewModel) NavigatedView).Children)
            {
                if (!GridHelper.IsDefaultGrid(viewModel))
                {
                    viewModel.LayoutItem.LayoutIndex = index;
                    viewFrame.LayoutItems.Add(viewModel.LayoutItem);
                    index++;
                }
            }

            viewFrame.UpdateGridConfig(viewFrame.LayoutItems);
            viewFrame.UpdateLayoutItems(viewFrame.GridConfig);

            viewFrame.HasEditAccess = true;

            // Parent and its id must exist here; CanApply checks the id before the command can
            // run.
            Asserter.Requires(parent != null);
            Asserter.Requires(parent.Id.HasValue);

            return await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Name;
                model.Message = Resources.Views_AddingView;
                model.AddErrorMessage<Exception>(Resources.Views_AddView_Failed);

                Log.Info("Adding view {0}", viewFrame?.Name);
                var viewFrameDto = DtoConverter.Convert(viewFrame);
                await viewFacade.AddToFolderAsync(viewFrameDto, parent.Id.Value, ct);

                return true;
            }, UserInteractionTelemetryResources.CreatingNewView);
        }

        /// <summary>
        /// Removes the selected hotspot; the RemoveHotspotCommand guard ensures exactly one
        /// selected hotspot exists, which First relies on.
        /// </summary>
        private async Task RemoveHotspotAsync()
        {
            if (!(NavigatedView is GridViewModel grid))
            {
                return;
            }

            var child = (HotSpotViewModel) grid.Children.First(c => c.IsSelected && c.ViewFrame != null);

            IsHotspotAdded = false;

            // A hotspot with no initial view simply disappears; in a fixed template, if a
            // placeholder matches its spot, an empty edit mode status cell with the same layout
            // index takes its place and is selected.
            if (child.ViewFrame.InitialLayoutItem == null)
            {
                grid.Children.Remove(child);
                grid.ViewFrame.LayoutItems.Remove(child.LayoutItem);

                if (SelectedTemplate.GridConfigurationMode != GridConfigurationMode.Dynamic)
                {
                    var gridLayoutItem = (GridLayoutItem) child.LayoutItem;
                    var placeholder = DefaultGridConfigurations.GetMatchingPlaceHolder(SelectedTemplate, gridLayoutItem.Row, gridLayoutItem.Column, gridLayoutItem.Width, gridLayoutItem.Height);
                    if (placeholder != null)
                    {
                        var newViewModel = new StatusViewModel(new GridLayoutItem(null, placeholder.Column, placeholder.Row, placeholder.Width, placeholder.Height, gridLayoutItem.LayoutIndex), grid, grid.TabId) { IsEditMode = true };
                        grid.Children.Add(newViewModel);
                        grid.ViewFrame.LayoutItems.Add(newViewModel.LayoutItem);

                        grid.SelectedChildren.Clear();
                        grid.SelectedChildren.Add(newViewModel);

                        OnPropertiesChanged();
                        return;
                    }
                }

                // In a dynamic template, or with no matching placeholder, the layout is repaired
                // and the last non-default cell is selected.
                GridHelper.RepairStatusViewModels(grid, SelectedTemplate);
                SelectLastView(grid);
            }
            else
            {
                // A hotspot with an initial view is turned back into that view at the same
                // position; a camera gets a fresh camera frame named after the camera.
                ViewFrame viewFrame;
                if (child.ViewFrame.InitialLayoutItem.ViewFrame is CameraViewFrame cameraViewFrame)
                {
                    viewFrame = new CameraViewFrame(cameraViewFrame.ServerId) { Camera = cameraViewFrame.Camera, Name = cameraViewFrame.Camera.Name };
                }
                else
                {
                    viewFrame = child.ViewFrame.InitialLayoutItem.ViewFrame;
                }

                var layoutItem = (GridLayoutItem) child.LayoutItem;
                var gridLayoutItem = new GridLayoutItem(viewFrame, layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height, layoutItem.LayoutIndex);

                var view = await viewModelService.ProvideAsync(gridLayoutItem, grid, TabId);
                if (view == null)
                {
                    OnPropertiesChanged();
                    return;
                }

                view.IsSelected = true;
                grid.ViewFrame.LayoutItems.Replace(child.LayoutItem, view.LayoutItem);
                grid.Children.Replace(child, view);
            }

            OnPropertiesChanged();
        }

        /// <summary>
        /// Places a new hotspot in the single selected empty cell, or else at the first free 1x1
        /// position; the method ends if no position or size fits.
        /// </summary>
        private async Task AddHotspotAsync()
        {
            if (!(NavigatedView is GridViewModel grid))
            {
                return;
            }

            Point position;

            if (grid.SelectedChildren.Count() == 1)
            {
                var selectedChild = grid.SelectedChildren.FirstOrDefault() as ViewBase;
                if (selectedChild != null && selectedChild.ViewFrame == null && selectedChild.LayoutItem is GridLayoutItem gridLayoutItem)
                {
                    position = new Point(gridLayoutItem.Column, gridLayoutItem.Row);
                }
                else
                {
                    if (!GridHelper.TryFindEmptyPosition(grid.Children, SelectedTemplate, new Size(1, 1), out position))
                    {
                        return;
                    }
                }
            }
            else
            {
                if (!GridHelper.TryFindEmptyPosition(grid.Children, SelectedTemplate, new Size(1, 1), out position))
                {
                    return;
                }
            }

            var size = GridHelper.FindBestSize(grid.Children, SelectedTemplate, position, RequestedSize);
            if (size == null)
            {
                return;
            }

            // Hotspot frame takes the current settings properties, which hold their defaults since
            // no hotspot exists yet, and its layout index follows the existing non-default cells.
            var layoutItem = new GridLayoutItem(new HotspotViewFrame(null, null, parent.ServerId, IsDynamicHotspot, MinimumCellCount, MaximumCellCount, CountdownRemoveView, CountdownVisibility, MuteIncomingAudio, AllowManualClickNavigation, AllowHotkeyNavigation), (int)position.X, (int)position.Y, (int)size.Value.Width, (int)size.Value.Height, grid.Children.Count(c => !GridHelper.IsDefaultGrid(c)));
            var view = await viewModelService.ProvideAsync(layoutItem, grid, TabId);
            if (view == null)
            {
                return;
            }

            grid.Children.Add(view);

            grid.ViewFrame.LayoutItems.Add(view.LayoutItem);
            GridHelper.RepairStatusViewModels(grid, SelectedTemplate);

            grid.SelectedChildren.Clear();
            grid.SelectedChildren.Add(view);

            IsHotspotAdded = true;
        }

        /// <summary>
        /// IsDynamicHotspot is set after creation because its setter writes through to the hotspot
        /// that now exists; the extra event also covers the case where no hotspot was created.
        /// </summary>
        private async Task SetDynamicHotspotAsync()
        {
            await SetHotspotAsync();
            IsDynamicHotspot = true;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsDynamicHotspot)));
        }

        private async Task AddDynamicHotspotAsync()
        {
            await AddHotspotAsync();
            IsDynamicHotspot = true;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsDynamicHotspot)));
        }

        /// <summary>
        /// Turns each selected non-default cell into a hotspot whose initial view is the cell's
        /// former content, or none for an empty cell.
        /// </summary>
        private async Task SetHotspotAsync()
        {
            if (!(NavigatedView is GridViewModel grid))
            {
                return;
            }

            foreach (var child in grid.Children.Where(static c => c.IsSelected && !GridHelper.IsDefaultGrid(c)))
            {
                ViewFrame viewFrame;
                if (child.ViewFrame is CameraViewFrame cameraViewFrame)
                {
                    viewFrame = new CameraViewFrame(cameraViewFrame.ServerId) { Camera = cameraViewFrame.Camera, Name = cameraViewFrame.Camera.Name };
                }
                else
                {
                    viewFrame = child.ViewFrame;
                }

                var hotspotViewFrame = new HotspotViewFrame(null, null, grid.ViewFrame.ServerId, IsDynamicHotspot, MinimumCellCount, MaximumCellCount, CountdownRemoveView, CountdownVisibility, MuteIncomingAudio, AllowManualClickNavigation, AllowHotkeyNavigation)
                {
                    InitialLayoutItem = viewFrame != null ? new HotspotLayoutItem(viewFrame) : null
                };

                var layoutItem = (GridLayoutItem) child.LayoutItem;

                var gridLayoutItem = new GridLayoutItem(hotspotViewFrame, layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height, layoutItem.LayoutIndex);
                var view = await viewModelService.ProvideAsync(gridLayoutItem, grid, TabId);
                // A failed provide ends the method early, so IsHotspotAdded and the layout repair
                // are skipped.
                if (view == null)
                {
                    return;
                }

                view.IsSelected = true;
                // The hotspot takes the old cell's place in the layout items but is appended at
                // the end of Children.
                grid.ViewFrame.LayoutItems.Replace(child.LayoutItem, view.LayoutItem);
                grid.Children.Remove(child);
                grid.Children.Add(view);
            }

            IsHotspotAdded = true;
            GridHelper.RepairStatusViewModels(grid, SelectedTemplate);
        }

        /// <summary>
        /// Deletes all selected non-default cells; the list is copied first because Children
        /// changes inside the loop.
        /// </summary>
        private void DeleteSelectedViews()
        {
            if (!(NavigatedView is GridViewModel grid))
            {
                return;
            }

            foreach (var child in grid.Children.Where(c => c.IsSelected && !GridHelper.IsDefaultGrid(c)).ToList())
            {
                grid.Children.Remove(child);

                if (child is HotSpotViewModel)
                {
                    IsHotspotAdded = false;
                }

                grid.ViewFrame.LayoutItems.Remove(child.LayoutItem);

                // Only filled cells in a fixed template get a status cell back at the matching
                // placeholder; empty cells and dynamic templates just lose the cell.
                if (child.ViewFrame != null && SelectedTemplate.GridConfigurationMode != GridConfigurationMode.Dynamic)
                {
                    var gridLayoutItem = (GridLayoutItem) child.LayoutItem;
                    var placeholder = DefaultGridConfigurations.GetMatchingPlaceHolder(SelectedTemplate, gridLayoutItem.Row, gridLayoutItem.Column, gridLayoutItem.Width, gridLayoutItem.Height);
                    if (placeholder != null)
                    {
                        var newViewModel = new StatusViewModel(new GridLayoutItem(null, placeholder.Column, placeholder.Row, placeholder.Width, placeholder.Height, gridLayoutItem.LayoutIndex), grid, grid.TabId) { IsEditMode = true };
                        grid.Children.Add(newViewModel);
                        grid.ViewFrame.LayoutItems.Add(newViewModel.LayoutItem);
                    }
                }
            }

            // After deleting, the last remaining non-default cell is selected and property
            // bindings are refreshed.
            GridHelper.RepairStatusViewModels(grid, SelectedTemplate);
            SelectLastView(grid);
            OnPropertiesChanged();
        }

        private bool IsAnyViewSelected()
        {
            return NavigatedView is GridViewModel grid && grid.Children.Any(static c => c != null && c.IsSelected && !GridHelper.IsDefaultGrid(c));
        }

        /// <summary>
        /// True when a grid is shown and no cell already holds a hotspot frame, limiting the grid
        /// to one hotspot.
        /// </summary>
        private bool CanSetHotspot()
        {
            return NavigatedView is GridViewModel grid && !grid.Children.Any(c => c?.ViewFrame is HotspotViewFrame);
        }

        /// <summary>
        /// Outputs the single selected non-default cell; zero or several selected cells give null
        /// and false.
        /// </summary>
        private bool IsOneViewSelected(out ViewBase view)
        {
            if (!(NavigatedView is GridViewModel grid) || grid.Children.Count(static c => c != null && c.IsSelected && !GridHelper.IsDefaultGrid(c)) != 1)
            {
                view = null;
                return false;
            }

            view = grid.Children.FirstOrDefault(static c => c != null && c.IsSelected && !GridHelper.IsDefaultGrid(c));
            return true;
        }

        private static void SelectLastView(GridViewModel gridViewModel)
        {
            var lastView = gridViewModel.Children.LastOrDefault(c => !GridHelper.IsDefaultGrid(c));
            if (lastView == null)
            {
                return;
            }

            gridViewModel.SelectedChildren.Clear();
            gridViewModel.SelectedChildren.Add(lastView);
        }

        /// <summary>
        /// First hotspot child of the grid, or null; all hotspot settings properties read and write
        /// through it.
        /// </summary>
        private HotSpotViewModel GetHotspotViewModelFromNavigatedView()
        {
            if (NavigatedView is GridViewModel grid && grid.Children.FirstOrDefault(x => x is HotSpotViewModel) is HotSpotViewModel child)
            {
                return child;
            }

            return null;
        }

        /// <summary>
        /// Any view update from the view model service makes the grid's status cells be repaired
        /// for the current template.
        /// </summary>
        private void OnViewUpdated(object sender, EventArgs e)
        {
            if (NavigatedView is GridViewModel)
            {
                GridHelper.RepairStatusViewModels((GridViewModel) NavigatedView, SelectedTemplate);
            }
        }

        private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            UpdateIsItemsSelected();
        }

        /// <summary>
        /// Selection changes rebuild the title, the requested size and the digital PTZ preset list
        /// for the new selection.
        /// </summary>
        private void SelectedChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsItemsSelected();

            if (!(NavigatedView is GridViewModel selectedGridViewModel))
            {
                return;
            }

            var selectedItems = selectedGridViewModel.SelectedChildren.OfType<ViewBase>().ToList();

            IsDigitalPtzPresetEnabled = false;
            DigitalPtzPresets.Clear();

            // A single selected cell sets RequestedSize to its own size, so the next placement
            // copies that size.
            if (selectedItems is { Count: 1 } && selectedItems.First().LayoutItem is GridLayoutItem selectedItem)
            {
                RequestedSize = new Size(selectedItem.Width, selectedItem.Height);

                // Digital presets are offered only for a camera without optical PTZ that has
                // digital presets, with a blank preset of id -1 first so none can be chosen.
                if (selectedItem.ViewFrame is CameraViewFrame cameraViewFrame && !cameraViewFrame.Camera.Capabilities.HasPtz && cameraViewFrame.Camera.DigitalPtzPresets.Any())
                {
                    var emptyPtzPreset = new DigitalPreset(-1, "", 0, 0, 0);
                    IsDigitalPtzPresetEnabled = true;
                    DigitalPtzPresets.Add(emptyPtzPreset);
                    DigitalPtzPresets.AddRange(cameraViewFrame.Camera.DigitalPtzPresets);
                    // Setting DigitalPtzPreset here also writes the match, or the blank preset
                    // when the stored name is not found, back to the selected cell's layout item.
                    if (selectedItem.PresetName != null)
                    {
                        var selectedPtzPreset = DigitalPtzPresets.FirstOrDefault(p => p.Name == selectedItem.PresetName);
                        DigitalPtzPreset = selectedPtzPreset ?? emptyPtzPreset;
                    }
                }
            }

            UpdateSelectedItemsTitle(selectedItems);
        }

        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            UpdateTabName();
        }

        /// <summary>
        /// Title joins the selected names with commas and the tooltip puts each on its own line; no
        /// usable name falls back to the select-an-item prompt.
        /// </summary>
        private void UpdateSelectedItemsTitle(IList<ViewBase> selectedItems)
        {
            if (selectedItems == null || !selectedItems.Any())
            {
                SelectedItemsTitle = Resources.Views_SelectItemToConfigure;
                SelectedItemsTitleToolTip = Resources.Views_SelectItemToConfigure;
                return;
            }

            var selectedItemNames = selectedItems.Select(GetDisplayName).Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
            if (!selectedItemNames.Any())
            {
                SelectedItemsTitle = Resources.Views_SelectItemToConfigure;
                SelectedItemsTitleToolTip = Resources.Views_SelectItemToConfigure;
                return;
            }

            SelectedItemsTitle = string.Join(", ", selectedItemNames);
            SelectedItemsTitleToolTip = string.Join(", \n", selectedItemNames);
        }

        /// <summary>
        /// Name lookup order: layout item frame name, a hotspot's initial frame name, then its
        /// camera name, then the view's own frame name, and finally an empty-view label for status
        /// and hotspot cells.
        /// </summary>
        private string GetDisplayName(ViewBase view)
        {
            if (view == null)
            {
                return null;
            }

            var viewFrame = view.LayoutItem?.ViewFrame;
            if (viewFrame != null)
            {
                if (!string.IsNullOrWhiteSpace(viewFrame.Name))
                {
                    return viewFrame.Name;
                }

                if (viewFrame is HotspotViewFrame hotspotViewFrame && hotspotViewFrame.InitialLayoutItem?.ViewFrame != null)
                {
                    var initialViewFrame = hotspotViewFrame.InitialLayoutItem.ViewFrame;
                    if (!string.IsNullOrWhiteSpace(initialViewFrame.Name))
                    {
                        return initialViewFrame.Name;
                    }

                    if (initialViewFrame is CameraViewFrame initialCameraViewFrame && initialCameraViewFrame.Camera != null && !string.IsNullOrWhiteSpace(initialCameraViewFrame.Camera.Name))
                    {
                        return initialCameraViewFrame.Camera.Name;
                    }
                }
            }

            if (view.ViewFrame != null && !string.IsNullOrWhiteSpace(view.ViewFrame.Name))
            {
                return view.ViewFrame.Name;
            }

            if (view is StatusViewModel || view is HotSpotViewModel)
            {
                return Resources.Views_EmptyView;
            }

            return null;
        }

        /// <summary>
        /// Counts any selected child, including default grid cells, unlike the command guards.
        /// </summary>
        private void UpdateIsItemsSelected()
        {
            if (NavigatedView is not GridViewModel selectedGridViewModel)
            {
                IsItemsSelected = false;
                return;
            }

            var selectedItems = selectedGridViewModel.Children.Where(static c => c is { IsSelected: true }).ToList();

            if (selectedItems is { Count: > 0 })
            {
                IsItemsSelected = true;
                return;
            }

            IsItemsSelected = false;
        }
    }
}
