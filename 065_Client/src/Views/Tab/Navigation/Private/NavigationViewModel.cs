/*
 * Maintains the navigation pane's tree of NavigationItem nodes under a fixed RootItem that holds
 * one child per server, and lets group plugins fill and change that tree through throttled
 * background actions. Subscribe must run before the pane is used: it builds the server roots,
 * chooses the internal root, gives each plugin a ChangeTree callback, starts the plugins and hooks
 * server, selection and cache events, and Unsubscribe undoes all of it and empties the tree.
 * Selection (SelectedItems) and navigation (NavigatedItem) are kept apart: a single non-folder
 * selection is turned into navigation on the UI thread, while SelectItem navigates directly and
 * can suppress that handler. The add, edit and remove commands resolve their targets from the
 * clicked item or the current selection and hand the work to the plugin whose concrete type
 * matches the item's Owner. After each plugin tree change an initial navigation is attempted until
 * a configured or first suitable item is found.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Threading;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Views.Data;
using Client.Views.Tab.Private;

namespace Client.Views.Tab.Navigation.Private
{
    internal class NavigationViewModel : ViewModelBase, INavigationViewModel
    {
        /// <summary>
        /// Threshold for EvaluateUsingSearchOnEnter: 101 views and cameras in total switch the
        /// search to run on enter, while exactly 100 keep live search.
        /// </summary>
        private const int MaxAllowedItemsBeforeUsingSearchOnEnter = 100;

        private readonly IKeyboardReader keyboardReader;
        private readonly ITaskCreator taskCreator;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerInformationService serverInformationService;
        private readonly ISequenceTaskThrottler throttler;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;

        /// <summary>
        /// True while SelectItem runs with navigate set to false, so that
        /// OnSelectedItemsCollectionChanged does not turn that programmatic selection into
        /// navigation; it is cleared by a queued UI-thread call.
        /// </summary>
        private bool isNavigationDisabled;
        /// <summary>
        /// Created by each Subscribe and cancelled by the next Subscribe or by Unsubscribe; its
        /// token is captured by plugin tree changes and ChangeToTree, so changes queued under an
        /// earlier subscription are skipped.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// Plugins from the latest Subscribe call, empty before it; looked up by concrete type
        /// through GetPlugin or by interface when resolving initial items.
        /// </summary>
        private IReadOnlyList<INavigationGroupPlugin> plugins = new List<INavigationGroupPlugin>();

        public NavigationConfiguration NavigationConfiguration { get; } = new();
        public ObservableCollection<object> SelectedItems { get; } = new();

        public NavigationViewModel(
            IKeyboardReader keyboardReader,
            ITaskCreator taskCreator,
            ISequenceTaskThrottler throttler,
            IGeneralUserSettings generalUserSettings,
            ICameraCacheService cameraCacheService,
            IViewCacheService viewCacheService,
            IUserPermissionsCacheService permissionsCacheService,
            IDispatcherService dispatcherService,
            IServerInformationService serverInformationService)
        {
            GeneralUserSettings = generalUserSettings;

            this.keyboardReader = keyboardReader;
            this.taskCreator = taskCreator;
            this.permissionsCacheService = permissionsCacheService;
            this.dispatcherService = dispatcherService;
            this.serverInformationService = serverInformationService;
            this.throttler = throttler;
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;

            // RootItem is the hidden top node whose children are server roots sorted by view frame
            // name; InternalRootItem starts as the same node and is moved to the single server
            // root by SetInternalRoot when only one server exists.
            RootItem = new NavigationItem(new RootLayoutItem(new RootViewFrame()), null, sortProperty: "ViewFrame.Name");
            InternalRootItem = RootItem;

            EditCommand = new RelayCommandAsync(EditNavigationItemAsync, CanEditNavigationItem);
            RemoveCommand = new RelayCommandAsync(RemoveNavigationItemsAsync, CanRemoveNavigationItems);
            // Goes up one folder level. It can run only when the current parent has a parent of
            // its own and that parent is not InternalRootItem's parent, so the user cannot climb
            // above InternalRootItem; with a single server root as internal root, a folder can go
            // up to the server root but the server root cannot go up to RootItem.
            NavigateToParentCommand = new RelayCommand(() =>
                NavigatedParent = NavigatedParent!.Parent, () =>
                NavigatedParent?.Parent != null && NavigatedParent.Parent != InternalRootItem.Parent);

            // Cleared by TryDoInitialNavigation or GetInitialItem once an initial item is found or
            // the caches report every server flushed.
            IsLoadingInitialView = true;
            // Stays empty without the view-edit permission, which keeps
            // IsAddNavigationItemButtonEnabled false.
            AddMenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();

            if (permissionsCacheService.TotalPermissions.CanEditViews)
            {
                // Each entry adds a frame of its type through AddNavigationItem, and its
                // can-execute check uses the same parent and plugin resolution, so an entry is
                // enabled only where the owning plugin accepts that frame type.
                AddMenuItems = new ConcurrentObservableCollection<MenuItemViewModel>
                {
                    new(
                        Resources.AddViewMenuItem_NewGridView,
                        UserInteractionTelemetryResources.NewSplitView,
                        AddNavigationItem<GridViewFrame>,
                        CanAddNavigationItems<GridViewFrame>,
                        null,
                        null,
                        "split_view"),
                    new(
                        Resources.AddViewMenuItem_NewSequenceView,
                        UserInteractionTelemetryResources.NewSequence,
                        AddNavigationItem<SequenceViewFrame>,
                        CanAddNavigationItems<SequenceViewFrame>,
                        null,
                        null,
                        "sequence_view"),
                    new(
                        Resources.AddViewMenuItem_NewCameraView,
                        UserInteractionTelemetryResources.NewCameraView,
                        AddNavigationItem<CameraViewFrame>,
                        CanAddNavigationItems<CameraViewFrame>,
                        null,
                        null,
                        "camera_view"),
                    new(
                        Resources.AddViewMenuItem_NewMapView,
                        UserInteractionTelemetryResources.NewMap,
                        AddNavigationItem<MapViewFrame>,
                        CanAddNavigationItems<MapViewFrame>,
                        null,
                        null,
                        "map_view"),
                    new(
                        Resources.AddViewMenuItem_NewWebPageView,
                        UserInteractionTelemetryResources.NewWebPage,
                        AddNavigationItem<WebpageViewFrame>,
                        CanAddNavigationItems<WebpageViewFrame>,
                        null,
                        null,
                        "web_page"),
                    new(
                        Resources.AddViewMenuItem_NewGroupView,
                        UserInteractionTelemetryResources.NewFolder,
                        AddNavigationItem<GroupViewFrame>,
                        CanAddNavigationItems<GroupViewFrame>,
                        null,
                        null,
                        "folder"),
                };
            }
        }

        public event EventHandler<DoubleClickEventArgs>? DoubleClick;

        public IConcurrentObservableCollection<MenuItemViewModel> AddMenuItems { get; }
        public ICommand RemoveCommand { get; }
        public ICommand EditCommand { get; }
        public ICommand NavigateToParentCommand { get; }

        public IGeneralUserSettings GeneralUserSettings { get; }
        public IViewModelBase? Owner { get; set; }
        public bool IsLockDisabled { get; set; }
        /// <summary>
        /// Computed on each read, so the code raises PropertyChanged for it by hand whenever
        /// selection, the navigated parent, the server roots or a plugin tree change.
        /// </summary>
        public bool IsAddNavigationItemButtonEnabled => AddMenuItems.Any(i => i.Command.CanExecute(null));

        public bool IsSearchOpenInBasic { get => Get<bool>(); set => Set(value); }
        public bool IsAddOpenInBasic { get => Get<bool>(); set => Set(value); }
        public bool IsDragging { get => Get<bool>(); set => Set(value); }

        public string? Filter
        {
            get => Get<string>();
            set
            {
                // Clearing the filter asks the tree to scroll back to the last selected item,
                // which may have moved out of view while filtered.
                Set(value);
                if (string.IsNullOrWhiteSpace(value))
                {
                    // NavigationTreeView.ScrollIntoView is throttled and must wait for actual scrolling.
                    ScrollIntoView = SelectedItems.LastOrDefault() as NavigationItem;
                }
            }
        }

        /// <summary>
        /// Needs both the view-edit permission and IsLockDisabled to be false; the null-conditional
        /// reads give false when no permissions are loaded.
        /// </summary>
        public bool IsLockButtonEnabled => permissionsCacheService?.TotalPermissions?.CanEditViews == true && !IsLockDisabled;
        public bool IsLoadingInitialView { get => Get<bool>(); set => Set(value); }

        public Func<bool>? IsNavigatedViewNull { get; set; }

        /// <summary>
        /// Used to switch between showing live search (delayed) or waiting for the user to press enter to search.
        /// </summary>
        public bool SearchOnEnter { get => Get<bool>(); set => Set(value); }

        public bool IsTreeMode
        {
            get => Get<bool>();
            set
            {
                // Returning on an unchanged value keeps repeated assignments from pruning the
                // selection again.
                if (value == IsTreeMode)
                {
                    return;
                }

                Set(value);

                if (value)
                {
                    return;
                }

                // When leaving tree mode, the basic-mode search box opens only if a non-blank
                // filter is still active.
                IsSearchOpenInBasic = !string.IsNullOrWhiteSpace(Filter);

                /* Items that are selected but are not in the current folder are removed when changing to basic mode.
                 * The item remains selected in UI but could not be selected. */
                RemoveSelectedItemsWhichAreNotVisible();
            }
        }

        /// <summary>
        /// Folder whose children basic mode shows; in tree mode changing it only refreshes the
        /// add-button state.
        /// </summary>
        public NavigationItem? NavigatedParent
        {
            get => Get<NavigationItem?>();
            set
            {
                if (value == NavigatedParent)
                {
                    return;
                }

                Set(value);

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddNavigationItemButtonEnabled)));

                if (IsTreeMode)
                {
                    return;
                }

                /* Items that are selected but are not in the current folder are removed when navigating in basic mode.
                 * The item remains selected in UI but could not be selected. */
                RemoveSelectedItemsWhichAreNotVisible();
            }
        }

        public NavigationItem? NavigatedItem
        {
            get => Get<NavigationItem?>();
            internal set
            {
                // Callers must pass a non-null item; ClearNavigation is the way to clear
                // navigation. Expanding and scrolling happen even when the item is already
                // navigated, so picking it again reveals it.
                value!.ExpandParents();

                ScrollIntoView = value;

                if (NavigatedItem == value)
                {
                    return;
                }

                // Only one item carries IsNavigatedTo at a time, and the flag is set on the new
                // item only when the configuration enables it.
                if (NavigatedItem is not null)
                {
                    NavigatedItem.IsNavigatedTo = false;
                }

                if (NavigationConfiguration.IsNavigatedToEnabled)
                {
                    value.IsNavigatedTo = true;
                }

                // Items built outside the tree, such as those from SelectCamera, have no Parent,
                // so the shown folder falls back to InternalRootItem.
                NavigatedParent = value.Parent ?? InternalRootItem;
                Set(value);
            }
        }

        public NavigationItem? ScrollIntoView
        {
            get => Get<NavigationItem?>();
            set
            {
                // Setting null first makes assigning the same item again still raise a change, so
                // the view scrolls again.
                Set<NavigationItem?>(null);
                Set(value);
            }
        }

        public NavigationItem InternalRootItem { get => Get<NavigationItem>()!; private set => Set(value); }
        public NavigationItem RootItem { get; }

        public void Subscribe(params INavigationGroupPlugin[] treePlugins)
        {
            // A previous subscription's token is cancelled before the plugins are replaced, so its
            // pending tree changes return early.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            CancellationToken ct = cts.Token;

            plugins = treePlugins;

            // Server roots must exist before SetInternalRoot chooses between RootItem and a single
            // server root, and before plugins start adding under them.
            CreateServerRoots();
            SetInternalRoot();

            foreach (INavigationGroupPlugin plugin in plugins)
            {
                // Each callback captures this subscription's token, so a plugin's later changes
                // are dropped after Unsubscribe or a new Subscribe.
                plugin.ChangeTree = (action) => PluginChangeTree(plugin, action, ct);

                taskCreator.RunAsync(plugin.Start).CrashOnFaulted();
            }

            // Unsubscribe removes exactly these handlers, so each Subscribe must be paired with
            // one Unsubscribe.
            RootItem.Children!.CollectionChanged += RootOnCollectionChanged;
            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerRemoving += OnServerRemoving;
            SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            viewCacheService.FlushPerformed += OnCacheFlushed;
            cameraCacheService.FlushPerformed += OnCacheFlushed;

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddNavigationItemButtonEnabled)));
            // May do nothing now if the caches are not yet flushed; OnCacheFlushed runs it again
            // later.
            EvaluateUsingSearchOnEnter();
        }

        public void Unsubscribe()
        {
            // The root collection handler is detached before the children are cleared below, so
            // that clearing does not rerun SetInternalRoot.
            RootItem.Children!.CollectionChanged -= RootOnCollectionChanged;
            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerRemoving -= OnServerRemoving;
            SelectedItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
            viewCacheService.FlushPerformed -= OnCacheFlushed;
            cameraCacheService.FlushPerformed -= OnCacheFlushed;

            foreach (INavigationGroupPlugin plugin in plugins)
            {
                // Plugins are stopped and lose their callback before the token is cancelled;
                // changes already queued in the throttler then see cancellation and skip their
                // action.
                plugin.Stop();
                plugin.ChangeTree = null;
            }

            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            // InternalRootItem is reset to RootItem before the tree is cleared, so it never points
            // at a removed server root.
            InternalRootItem = RootItem;

            RootItem.Children.Clear();

            NavigatedParent = null;

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddNavigationItemButtonEnabled)));
        }

        /// <summary>
        /// Looks the camera up under InternalRootItem; when it is not in the tree, a detached item
        /// with a one-camera layout is built so it can still be selected and navigated to.
        /// </summary>
        public void SelectCamera(CameraModel? camera, bool navigate = true)
        {
            if (camera is null)
            {
                return;
            }

            NavigationItem? item = InternalRootItem.TryFindItem(camera);

            item ??= new NavigationItem(ViewFrameCreator.CreateLayoutItem(camera.ServerId, [camera]), null);

            SelectItem(item, navigate);
        }

        public void SelectLayoutItem(LayoutItem? item, bool navigate = true)
        {
            if (item is null)
            {
                return;
            }

            // Same lookup as SelectCamera but for any layout item, falling back to a detached item
            // without a parent.
            NavigationItem navigationItem = InternalRootItem!.TryFindItem(item) ?? new NavigationItem(item, null);

            SelectItem(navigationItem, navigate);
        }

        /// <summary>
        /// Starts from the last selected item, or the navigated item, and moves to the next sibling
        /// in sort order, wrapping around: with siblings A, B, C and current C the index is 3,
        /// which wraps to 0 and selects A; with no current item the index is 0 and the first child
        /// is chosen.
        /// </summary>
        public void SelectNext(bool navigate = true)
        {
            NavigationItem? item = (NavigationItem?)SelectedItems.LastOrDefault() ?? NavigatedItem;

            // Does nothing when no parent can be found or the parent has no children.
            if (!TryGetSortedChildren(item, out IReadOnlyList<NavigationItem>? children))
            {
                return;
            }

            int index = (item is not null ? children.IndexOf(i => i == item) : -1) + 1;

            if (index >= children.Count)
            {
                index = 0;
            }

            SelectItem(children[index], navigate);
        }

        /// <summary>
        /// Mirror of SelectNext: from A among A, B, C the index is -1, which wraps to 2 and selects
        /// C; with no current item the last child is chosen.
        /// </summary>
        public void SelectPrevious(bool navigate = true)
        {
            NavigationItem? item = (NavigationItem?)SelectedItems.LastOrDefault() ?? NavigatedItem;

            if (!TryGetSortedChildren(item, out IReadOnlyList<NavigationItem>? children))
            {
                return;
            }

            int index = item is not null ? children.IndexOf(i => i == item) - 1 : -1;

            if (index < 0)
            {
                index = children.Count - 1;
            }

            SelectItem(children[index], navigate);
        }

        /// <summary>
        /// Clears and adds the selection through the UI dispatcher. When navigate is false,
        /// isNavigationDisabled keeps the selection handler from navigating, and the flag is
        /// cleared by a queued call rather than in the finally block directly, so it outlasts the
        /// dispatched selection change.
        /// </summary>
        public void SelectItem(NavigationItem? item, bool navigate = true)
        {
            if (item is null)
            {
                return;
            }

            // Clear in async fashion as we can be locking up if we navigate to deleted item.
            dispatcherService.DispatchOnUIThread(() => SelectedItems.Clear());

            try
            {
                isNavigationDisabled = !navigate;

                if (navigate)
                {
                    NavigatedItem = item;
                }

                dispatcherService.DispatchOnUIThread(() => SelectedItems.Add(item));
            }
            finally
            {
                dispatcherService.BeginDispatchOnUIThread(() => isNavigationDisabled = false);
            }
        }

        public void ClearNavigation()
        {
            if (NavigatedItem is not null)
            {
                NavigatedItem.IsNavigatedTo = false;
            }

            // Bypasses the NavigatedItem setter, which needs a non-null item, and leaves
            // NavigatedParent and the selection unchanged.
            Set<NavigationItem>(null, nameof(NavigatedItem));
        }

        public void ClearSelection() => dispatcherService.DispatchOnUIThread(() => SelectedItems.Clear());

        /// <summary>
        /// Rebuilds the selection with every descendant of InternalRootItem, depth-first, inside a
        /// single UI-thread dispatch.
        /// </summary>
        public void SelectAll() => dispatcherService.DispatchOnUIThread(() =>
        {
            SelectedItems.Clear();
            SelectAllChildren(InternalRootItem);
        });

        internal void OnDoubleClick(params NavigationItem[] items)
        {
            // When in local basic mode and a single folder is double clicked, change the view to show its children.
            if (!IsTreeMode && items.Length == 1 && items.Single().ViewFrame is FolderViewFrame)
            {
                NavigatedParent = items.Single();
            }

            DoubleClick?.Invoke(this, new DoubleClickEventArgs(items));
        }

        /// <summary>
        /// Matches the exact runtime type, so an item's Owner must be a plugin's concrete type, as
        /// AddServerRoot assigns it.
        /// </summary>
        internal INavigationGroupPlugin? GetPlugin(Type type) => plugins.FirstOrDefault(p => p.GetType() == type);

        internal bool CanAddNavigationItems<T>(object? targetItem) where T : ViewFrame =>
            TryGetPluginAndParentForAdd<T>(targetItem, out _, out _);

        internal void AddNavigationItem<T>(object? targetItem) where T : ViewFrame
        {
            if (!TryGetPluginAndParentForAdd<T>(targetItem, out INavigationGroupPlugin? plugin, out NavigationItem? parent))
            {
                return;
            }

            // The plugin receives Owner as its host, so Owner must be set before an add runs.
            plugin?.Add<T>(Owner!, parent);
        }

        /// <summary>
        /// A clicked item that is part of the selection acts on the whole selection; otherwise only
        /// on itself; with no clicked item, on the whole selection. With A and B selected, clicking
        /// A gives [A, B], clicking C gives [C], and null gives [A, B]. The selection is copied on
        /// the UI thread.
        /// </summary>
        internal IReadOnlyList<NavigationItem> GetTargetItems(object? o)
        {
            NavigationItem? selectedItem = o as NavigationItem;

            List<NavigationItem> selectedItems = dispatcherService.DispatchOnUIThread(() => SelectedItems.Cast<NavigationItem>().ToList());

            if (selectedItems.Contains(selectedItem))
            {
                return selectedItems;
            }

            return selectedItem is not null ? new List<NavigationItem> { selectedItem } : selectedItems;
        }

        private void SelectAllChildren(NavigationItem item)
        {
            foreach (NavigationItem child in item.Children!)
            {
                SelectedItems.Add(child);
                SelectAllChildren(child);
            }
        }

        /// <summary>
        /// With an item, its siblings are used. Without one, InternalRootItem is used when it is a
        /// plugin-owned server root; otherwise the first server root by the root's sort property.
        /// Children are ordered by the parent's SortProperty, and false is returned when there is
        /// no parent or it has no children.
        /// </summary>
        private bool TryGetSortedChildren(NavigationItem? item, out IReadOnlyList<NavigationItem>? children)
        {
            NavigationItem? parent;
            children = null;

            if (item is null)
            {
                if (InternalRootItem.ServerId != ServerId.Empty && InternalRootItem.Owner is not null)
                {
                    parent = InternalRootItem;
                }
                else
                {
                    // get the sorted server root items
                    IOrderedEnumerable<NavigationItem> sortedItems = InternalRootItem.Children!.OrderBy(c => c.GetPropertyValue(InternalRootItem.SortProperty));

                    // get the first item from that collection
                    parent = sortedItems.FirstOrDefault();
                }
            }
            else
            {
                parent = item.Parent;
            }

            // get the sorted children to the parent and convert to list
            children = parent?.Children!.OrderBy(c => c.GetPropertyValue(parent.SortProperty)).ToList();

            return children is { Count: > 0 };
        }

        /// <summary>
        /// Queued to the UI thread; keeps only items that are direct children of NavigatedParent
        /// and removes everything when there is none. The ToList copy lets items be removed while
        /// looping.
        /// </summary>
        private void RemoveSelectedItemsWhichAreNotVisible() =>
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                foreach (object item in SelectedItems.Where(i => NavigatedParent is null || !NavigatedParent.Children!.Contains(i)).ToList())
                {
                    SelectedItems.Remove(item);
                }
            });

        /// <summary>
        /// Resolves where a new frame of type T would go. With no targets: in tree mode with
        /// exactly one server root, the first item under InternalRootItem whose owning plugin
        /// accepts T; in tree mode with several servers, nothing; in basic mode, the shown folder.
        /// One target gives that folder or the item's parent; several give their common parent only
        /// when all share it.
        /// </summary>
        private bool TryGetPluginAndParentForAdd<T>(object? targetItem, out INavigationGroupPlugin? plugin, out NavigationItem? parent)
            where T : ViewFrame
        {
            IReadOnlyList<NavigationItem> targetItems = GetTargetItems(targetItem);

            parent = null;
            plugin = null;

            if (!targetItems.Any())
            {
                if (IsTreeMode)
                {
                    // If there is only one server open, set that as the parent.
                    parent = RootItem.Children!.Count() == 1
                        ? InternalRootItem.TryFindItem(i => i.Owner is not null && GetPlugin(i.Owner)!.CanAdd<T>(i))
                        : null;
                }
                else
                {
                    parent = NavigatedParent;
                }
            }
            else if (targetItems.Count == 1)
            {
                NavigationItem targetItem1 = targetItems.Single();

                parent = targetItem1.ViewFrame is FolderViewFrame
                    ? targetItem1
                    : targetItem1.Parent!;
            }
            else if (targetItems.Count > 1)
            {
                NavigationItem first = targetItems.First();
                parent = targetItems.All(i => i.Parent == first.Parent)
                    ? first.Parent
                    : null;
            }

            if (parent is null)
            {
                return false;
            }

            // Make sure to update the LayoutItems prior to OnAdd to make sure the target is correct.
            if (parent.ViewFrame is RootViewFrame rootViewFrame)
            {
                // A root parent's frame lists its children's layout items afresh, so a plugin's
                // add sees the current contents of the root.
                rootViewFrame.LayoutItems.Clear();
                rootViewFrame.LayoutItems.AddRange(parent.Children!.Select(c => c.LayoutItem));
            }

            plugin = GetPlugin(parent.Owner!);
            // The final decision is left to the plugin owning the parent; an unowned or unknown
            // parent yields false.
            return plugin is not null && plugin.CanAdd<T>(parent);
        }

        /// <summary>
        /// The plugin's action edits the tree through a NavigationTreeChanger bound to RootItem and
        /// scoped to that plugin; each change then retries initial navigation and refreshes the
        /// add-button state.
        /// </summary>
        private void PluginChangeTree(INavigationGroupPlugin plugin, Action<NavigationTreeChanger> action, CancellationToken ct)
        {
            ChangeToTree(() =>
            {
                var treeChanger = new NavigationTreeChanger(RootItem, plugins, plugin);
                action(treeChanger);

                TryDoInitialNavigation();

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddNavigationItemButtonEnabled)));
            }, ct);
        }

        private void ChangeToTree(Action action, CancellationToken? token = null)
        {
            // Without an explicit token the current subscription's token is used, so this needs a
            // prior Subscribe that created cts.
            CancellationToken ct = token ?? cts!.Token;

            // Throttle to not lock the UI when plugins add/remove items bunch times in a short time frame.
            throttler.RunAsync(() => Task.Run(() =>
            {
                // Cancellation is checked both by Task.Run before starting and here, so an action
                // queued before Unsubscribe does not touch the cleared tree.
                if (ct.IsCancellationRequested)
                {
                    return; // Called after a cancellation.
                }

                action();
            }, ct), ct).CrashOnFaulted();
        }

        private void CreateServerRoots()
        {
            // Rebuilds from scratch on each Subscribe; AddServerRoot also skips any server id
            // already present.
            RootItem.Children!.Clear();
            foreach (ServerId serverId in serverInformationService.GetAllServerIds())
            {
                AddServerRoot(serverId);
            }
        }

        private void AddServerRoot(ServerId serverId)
        {
            // A server already having a root is ignored, so repeated ServerAdded events add no
            // duplicates.
            if (RootItem.Children!.Any(c => c?.ViewFrame?.ServerId == serverId))
            {
                return;
            }

            // The server name is null when no server information is found. RootItem orders its server
            // roots by name, so their layout index is 0.
            var newItem = ItemHelper.CreateChild(ItemHelper.CreateRootLayoutItem(serverInformationService.TryGetServerInformation(serverId)?.Name, "Server", serverId, 0), RootItem, "LayoutItem.LayoutIndex");

            // If force root is set, then the single plugin is displayed at the highest level.
            if (plugins.Any(p => p.ForceServerRoot))
            {
                // With a plugin forcing the server root, exactly one plugin must be registered,
                // since Single throws otherwise; the server root then belongs to that plugin and
                // sorts by its property.
                INavigationGroupPlugin plugin = plugins.Single();
                newItem.Owner = plugin.GetType();
                newItem.SortProperty = plugin.SortProperty;
            }

            RootItem.Children!.Add(newItem);
        }

        private NavigationItem? GetGroupRoot(ServerId serverId, INavigationGroupPlugin? plugin)
        {
            if (plugin is null)
            {
                return null;
            }

            // The first group root that this plugin has under the given server, or null when the
            // plugin is missing or has none yet.
            return new NavigationTreeChanger(RootItem, plugins, plugin).GetGroupRoots(serverId).FirstOrDefault();
        }

        private void SetInternalRoot()
        {
            NavigationItem oldInternalRoot = InternalRootItem;

            if (InternalRootItem == null)
            {
                // One server root becomes the internal root; zero or several keep RootItem.
                InternalRootItem = RootItem.Children.Count() == 1 ? RootItem.Children.First() : RootItem;
            }
            else if (RootItem == InternalRootItem && RootItem.Children.Count() == 1)
            {
                InternalRootItem = RootItem.Children.First();
            }
            else if (RootItem != InternalRootItem && RootItem.Children.Count() != 1)
            {
                InternalRootItem = RootItem;
            }

            // Reset parent if it's not set, was the old root or is no longer attached to the root.
            if (NavigatedParent == null || NavigatedParent == oldInternalRoot || !RootItem.Children.Select(c => c.ServerId).Contains(NavigatedParent.ServerId))
            {
                NavigatedParent = InternalRootItem;
            }
        }

        private void TryDoInitialNavigation()
        {
            // Stops once a navigated item sits in the tree, or the callback reports a view is
            // already shown; detached items have no Parent and so do not stop it.
            if (NavigatedItem?.Parent is not null || IsNavigatedViewNull?.Invoke() == false)
            {
                IsLoadingInitialView = false;
                return;
            }

            NavigationItem? itemToSelect = GetInitialItem();

            // With no item yet, loading continues until both caches report all servers flushed,
            // since plugins may still be filling the tree.
            if (itemToSelect is null)
            {
                if (viewCacheService.IsAllServersFlushed() && cameraCacheService.IsAllServersFlushed())
                {
                    IsLoadingInitialView = false;
                }

                return;
            }

            IsLoadingInitialView = false;

            // The selection is cleared before navigating and the item added after, matching
            // SelectItem's order.
            dispatcherService.DispatchOnUIThread(() => SelectedItems.Clear());

            NavigatedItem = itemToSelect;

            dispatcherService.DispatchOnUIThread(() => SelectedItems.Add(itemToSelect));
        }

        /// <summary>
        /// A configured initial item takes priority; otherwise the first non-folder item when view
        /// navigation is enabled, otherwise the first camera item. When nothing matches and the
        /// related cache is fully flushed, loading ends.
        /// </summary>
        private NavigationItem? GetInitialItem()
        {
            NavigationItem? item;

            if (NavigationConfiguration.HasInitialNavigationItem)
            {
                item = GetInitialItemFromConfiguration();
            }
            else if (NavigationConfiguration.IsViewNavigationEnabled)
            {
                item = RootItem.TryFindItem(i => i.ViewFrame is not FolderViewFrame);

                if (item is null && viewCacheService.IsAllServersFlushed())
                {
                    IsLoadingInitialView = false;
                }
            }
            else
            {
                item = RootItem.TryFindItem(i => i.ViewFrame is CameraViewFrame);

                if (item is null && cameraCacheService.IsAllServersFlushed())
                {
                    IsLoadingInitialView = false;
                }
            }

            return item;
        }

        /// <summary>
        /// Checks the configuration in order: a layout item, a view id, a camera, a camera id, then
        /// a group to expand; only the first one present is used.
        /// </summary>
        private NavigationItem? GetInitialItemFromConfiguration()
        {
            NavigationItem? navigationItem = null;
            if (NavigationConfiguration.InitialLayoutItem is not null)
            {
                // Try to find dashboard items first
                if (NavigationConfiguration.InitialLayoutItem.ViewFrame is WebpageViewFrame webpageViewFrame &&
                    webpageViewFrame.IsDashboard)
                {
                    navigationItem = TryGetDashboardItem(webpageViewFrame);

                    // A dashboard not found while the dashboard group for its server is still
                    // absent returns null, so a later tree change can retry.
                    if (navigationItem is null && !IsDashboardGroupLoaded(webpageViewFrame.ServerId))
                    {
                        return null;
                    }
                }
                else if (NavigationConfiguration.InitialLayoutItem.Id is not null)
                {
                    navigationItem = TryGetViewItem(NavigationConfiguration.InitialLayoutItem);
                }

                // We didn't find a matching item in the tree, so navigate directly to the initial layout item.
                if (navigationItem is null)
                {
                    // Navigates straight to a detached item built from the configured layout item
                    // and still returns null; that item has no Parent, so later tree changes keep
                    // retrying the lookup.
                    NavigatedItem = new NavigationItem(NavigationConfiguration.InitialLayoutItem, null);
                }
            }
            else if (NavigationConfiguration.InitialLayoutItemId is not null)
            {
                (ServerId serverId, int viewId) = NavigationConfiguration.InitialLayoutItemId;
                navigationItem = TryGetViewItem(serverId, viewId);
            }
            else if (NavigationConfiguration.InitialCamera is not null)
            {
                navigationItem = TryGetCameraItem(NavigationConfiguration.InitialCamera);
            }
            else if (NavigationConfiguration.InitialCameraId is not null)
            {
                CameraId cameraId = NavigationConfiguration.InitialCameraId;
                navigationItem = TryGetCameraItem(cameraId.ServerId, cameraId.DatabaseId);
            }
            else if (NavigationConfiguration.InitialGroupToExpand is not null)
            {
                navigationItem = GetGroupRoot(NavigationConfiguration.InitialGroupToExpand.Item1, NavigationConfiguration.InitialGroupToExpand.Item2);

                if (navigationItem is not null)
                {
                    // A found group root is expanded as well as returned for navigation.
                    navigationItem.IsExpanded = true;
                }
            }

            return navigationItem;
        }

        private NavigationItem? TryGetViewItem(LayoutItem layoutItem)
        {
            // We're not a view plugin. Just return the layout item.
            INavigationGroupPlugin? plugin = plugins.FirstOrDefault(p => p is IViewNavigationGroupPlugin);

            // Without a view plugin there is no tree to search, so a detached item is returned;
            // with one, the layout item is searched under that plugin's group root for its server.
            return plugin is null
                ? new NavigationItem(layoutItem, null)
                : GetGroupRoot(layoutItem.ServerId, plugin)?.TryFindItem(layoutItem);
        }

        private NavigationItem? TryGetViewItem(ServerId serverId, int viewId)
        {
            // We're not a view plugin. Just return the layout item.
            INavigationGroupPlugin? plugin = plugins.FirstOrDefault(p => p is IViewNavigationGroupPlugin);

            if (plugin is null)
            {
                // Without a view plugin the layout item is built from the ids and may be null if
                // it cannot be created; with one, the view is matched by layout item id.
                LayoutItem? layoutItem = ViewFrameCreator.TryCreateViewLayoutItem(serverId, viewId);
                return layoutItem is null ? null : new NavigationItem(layoutItem, null);
            }

            return GetGroupRoot(serverId, plugin)?.TryFindItem(i => i.LayoutItem.Id == viewId);
        }

        private NavigationItem? TryGetDashboardItem(WebpageViewFrame webpageViewFrame)
        {
            // Find the dashboard plugin
            INavigationGroupPlugin? plugin = plugins.FirstOrDefault(p => p is IDashboardNavigationGroupPlugin);

            // Check if there's dashboard on the server
            if (plugin is null || !webpageViewFrame.WebPageId.HasValue)
            {
                return null;
            }

            return GetGroupRoot(webpageViewFrame.ServerId, plugin)?
                .TryFindItem(i => i.ViewFrame is WebpageViewFrame frame &&
                                  frame.ServerId == webpageViewFrame.ServerId &&
                                  frame.WebPageId == webpageViewFrame.WebPageId);
        }

        private bool IsDashboardGroupLoaded(ServerId serverId)
        {
            INavigationGroupPlugin? plugin = plugins.FirstOrDefault(p => p is IDashboardNavigationGroupPlugin);

            // True once the dashboard plugin has a group root for the server, which tells
            // GetInitialItemFromConfiguration whether waiting longer can help.
            return plugin is not null && GetGroupRoot(serverId, plugin) is not null;
        }

        private NavigationItem? TryGetCameraItem(CameraModel cameraModel)
        {
            INavigationGroupPlugin? plugin = plugins.FirstOrDefault(p => p is ICameraNavigationGroupPlugin);

            // Same pattern as TryGetViewItem for cameras: a detached one-camera item without a
            // camera plugin, otherwise a search under that plugin's group root.
            return plugin is null
                ? new NavigationItem(ViewFrameCreator.CreateLayoutItem(cameraModel.ServerId, new List<CameraModel> { cameraModel }), null)
                : GetGroupRoot(cameraModel.ServerId, plugin)?.TryFindItem(cameraModel);
        }

        private NavigationItem? TryGetCameraItem(ServerId serverId, int cameraId)
        {
            INavigationGroupPlugin? plugin = plugins.FirstOrDefault(p => p is ICameraNavigationGroupPlugin);

            if (plugin is null)
            {
                LayoutItem? layoutItem = ViewFrameCreator.TryCreateCameraLayoutItem(serverId, cameraId);
                return layoutItem is null ? null : new NavigationItem(layoutItem, null);
            }

            // Without a camera plugin the item is built from the ids and may be null; with one,
            // the camera frame is matched by camera id.
            return GetGroupRoot(serverId, plugin)?.TryFindItem(i => i.ViewFrame is CameraViewFrame frame && frame.Camera.Id == cameraId);
        }

        private bool CanEditNavigationItem(object? targetItem)
        {
            // Editing needs the view-edit permission, exactly one target, the camera-management
            // permission for camera frames, and the owning plugin's consent.
            if (!permissionsCacheService.TotalPermissions.CanEditViews)
            {
                return false;
            }

            IReadOnlyList<NavigationItem> selectedItems = GetTargetItems(targetItem);

            if (selectedItems.Count != 1)
            {
                return false;
            }

            NavigationItem selectedItem = selectedItems.Single();

            if (selectedItem.LayoutItem.ViewFrame is CameraViewFrame && !permissionsCacheService.TotalPermissions.CanManageCameras)
            {
                return false;
            }

            return GetPlugin(selectedItem.Owner!)?.CanEdit(selectedItem) ?? false;
        }

        private async Task EditNavigationItemAsync(object? targetItem)
        {
            // Relies on CanEditNavigationItem having ensured exactly one target, because Single
            // throws for zero or several.
            NavigationItem selectedItem = GetTargetItems(targetItem).Single();

            INavigationGroupPlugin? plugin = GetPlugin(selectedItem.Owner!);

            if (plugin is null)
            {
                return;
            }

            await plugin.EditAsync(Owner!, selectedItem);
        }

        private bool CanRemoveNavigationItems(object? targetItem)
        {
            if (!permissionsCacheService.TotalPermissions.CanEditViews)
            {
                return false;
            }

            IReadOnlyList<NavigationItem> targetItems = GetTargetItems(targetItem);

            if (!targetItems.Any())
            {
                return false;
            }

            NavigationItem first = targetItems.First();

            // All targets must share one owning plugin and one server, so a single plugin call can
            // remove them all.
            if (targetItems.Any(i => i.Owner != first.Owner || i.ServerId != first.ServerId))
            {
                return false;
            }

            return GetPlugin(first.Owner!)?.CanRemove(targetItems) ?? false;
        }

        private async Task RemoveNavigationItemsAsync(object? targetItem)
        {
            IReadOnlyList<NavigationItem> targetItems = GetTargetItems(targetItem);

            if (!targetItems.Any())
            {
                return;
            }

            NavigationItem first = targetItems.First();

            INavigationGroupPlugin? plugin = GetPlugin(first.Owner!);

            if (plugin is null)
            {
                return;
            }

            // Removal goes to the plugin owning the first target; the can-execute check has
            // already ensured every target has the same owner.
            await plugin.RemoveAsync(Owner!, targetItems);
        }

        private bool IsMultiSelectionInProgress()
        {
            ModifierKeys keys = keyboardReader.GetModifierKeys();

            // Only Control alone or Shift alone counts; both held together, or no modifier, do
            // not.
            return keys == ModifierKeys.Control || keys == ModifierKeys.Shift;
        }

        private void RootOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Server roots were added or removed, so the internal root and shown folder may need
            // to change.
            SetInternalRoot();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddNavigationItemButtonEnabled)));
        }

        private void OnServerAdded(object? sender, ServersChangedEventArgs e)
        {
            // Runs through the throttler with the current subscription's token, like plugin
            // changes.
            ChangeToTree(() =>
            {
                foreach (ServerId serverId in e.ServerIds)
                {
                    AddServerRoot(serverId);
                }
            });
        }

        private void OnServerRemoving(object? sender, ServersChangedEventArgs e)
        {
            ChangeToTree(() =>
            {
                foreach (ServerId serverId in e.ServerIds)
                {
                    NavigationItem? root = RootItem!.Children!.FirstOrDefault(c => c?.ViewFrame?.ServerId == serverId);

                    if (root is null)
                    {
                        // The loop ends at the first id that has no root, leaving later ids in the
                        // same event unprocessed.
                        return;
                    }

                    RootItem.Children!.Remove(root);
                }
            });
        }

        private void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddNavigationItemButtonEnabled)));

            // Navigation follows selection only for a single selected item, and not during
            // programmatic selection, dragging or Control/Shift multi-selection.
            if (isNavigationDisabled || IsDragging || IsMultiSelectionInProgress() || SelectedItems.Count != 1)
            {
                return;
            }

            object? o = SelectedItems.FirstOrDefault();

            // Folders are selected without navigating.
            if (o is not NavigationItem item || item.LayoutItem.ViewFrame is FolderViewFrame)
            {
                return;
            }

            // BeginInvoke isn't fast enough some times and a null playable item will be passed to the mediaEngine, causing weirdness
            dispatcherService.BeginDispatchOnUIThread(() => NavigatedItem = item, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Recounts once a cache flush finishes, since the totals only become final when every
        /// server is flushed.
        /// </summary>
        private void OnCacheFlushed(object? sender, FlushPerformedEventArgs e) => EvaluateUsingSearchOnEnter();

        /// <summary>
        /// Sets <see cref="SearchOnEnter"/> based on the combined number of cameras and views.
        /// </summary>
        private void EvaluateUsingSearchOnEnter()
        {
            // Does nothing until both caches report every server flushed, so partial counts never
            // change the mode.
            if (!viewCacheService.IsAllServersFlushed() || !cameraCacheService.IsAllServersFlushed())
            {
                return;
            }

            // Sums the accessible non-camera, non-group layout items of every view root and adds
            // the camera count: 60 views and 50 cameras give 110, which is above 100, so
            // SearchOnEnter becomes true.
            int totalCameraAndViewCount = viewCacheService.Roots.Aggregate(0, (current, root) => current + root.AccessibleNonCameraAndGroupViewFrameLayoutItems.Count()) + cameraCacheService.CameraList.Count();

            SearchOnEnter = totalCameraAndViewCount > MaxAllowedItemsBeforeUsingSearchOnEnter;

            Log.Debug($"Use search on enter {SearchOnEnter}. The number of views + cameras is {totalCameraAndViewCount}");
        }
    }
}
