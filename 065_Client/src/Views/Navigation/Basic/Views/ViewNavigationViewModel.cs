/*
 * Backs a folder-by-folder navigator over a tree of ViewItemModel nodes, tracking the open folder,
 * the selected item and the item navigated to. RootItem feeds SelectedFolder, and SelectedFolder
 * drives whether the add-view button is enabled and visible through a per-server
 * IUserPermissionCache. Selection changes coming from outside (SetSelection, ClearSelection,
 * ClearNavigation) are queued on the UI dispatcher at ContextIdle priority. Views are moved
 * through IViewFacade with a cancellable task. OnLoaded must run before the root's collection is
 * watched or the initial folder is chosen, and OnUnloaded detaches those handlers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Server.UserPermission.EventArgsTypes;
using Client.Tabs.Monitor;
using Client.Views.Data;
using Client.Views.Navigation.Private;
using Client.Views.Navigation.Commands;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Services.Views;
using EditViewCommand = Client.Views.Navigation.Commands.EditViewCommand;
using System.Collections.Specialized;
using WindowsClientApi.Services.Views.Layout;
using PermissionsChangedEventArgs = Client.Configuration.Server.UserPermission.PermissionsChangedEventArgs;

namespace Client.Views.Navigation.Basic.Views
{
    public class ViewNavigationViewModel : ViewModelBase, IViewNavigationViewModel
    {
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Commands keyed by their own type and built without a parent-folder function, so their
        /// options carry only this view model. GetViewCommand reads from this map.
        /// </summary>
        private readonly IDictionary<Type, ICommand> viewCommands = new Dictionary<Type, ICommand>();
        private readonly ICacheService cacheService;
        private readonly IViewFacade viewFacade;
        private IUserPermissionCache permissionCache;
        /// <summary>
        /// Non-null only while a move is awaiting the server; MoveViewAsync cancels it when a newer
        /// move begins.
        /// </summary>
        private CancellationTokenSource moveCts;

        public ViewNavigationViewModel(IDispatcherService dispatcherService,
            ICacheService cacheService,
            IViewFacade viewFacade,
            Func<CommandOptions, EditViewCommand> editViewCommandProvider,
            Func<CommandOptions, RemoveViewCommand> removeViewCommandProvider,
            Func<CommandOptions, AddCameraViewCommand> addCameraViewCommandProvider,
            Func<CommandOptions, AddGridViewCommand> addGridViewCommandProvider,
            Func<CommandOptions, AddGroupViewCommand> addGroupViewCommandProvider,
            Func<CommandOptions, AddMapViewCommand> addMapViewCommandProvider,
            Func<CommandOptions, AddSequenceViewCommand> addSequenceViewCommandProvider,
            Func<CommandOptions, AddWebpageViewCommand> addWebpageViewCommandProvider,
            Func<CommandOptions, AddViewButtonViewModel> addViewButtonViewModelProvider)
        {
            // Each provider gets its own CommandOptions instance, so the commands share no options
            // object.
            viewCommands.Add(typeof(RemoveViewCommand), removeViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(EditViewCommand), editViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddCameraViewCommand), addCameraViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddGridViewCommand), addGridViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddGroupViewCommand), addGroupViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddMapViewCommand), addMapViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddSequenceViewCommand), addSequenceViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddWebpageViewCommand), addWebpageViewCommandProvider(CreateCommandOptions()));

            this.dispatcherService = dispatcherService;
            this.cacheService = cacheService;
            this.viewFacade = viewFacade;

            // Going up to the root is allowed only when the root holds more than one child,
            // because with a single child that child is treated as the top folder (see
            // TrySelectInitialRootFolder).
            NavigateToParentCommand = new RelayCommand(
                () => { SelectedFolder = SelectedFolder.Parent; },
                () => SelectedFolder?.Parent != null && (RootItem != SelectedFolder.Parent || RootItem.Children.Count > 1));

            // These exposed commands get GetParent, so the target folder is read from
            // SelectedFolder when they run, not when they are built.
            AddButtonViewModel = addViewButtonViewModelProvider(CreateCommandOptions(GetParent));
            RemoveViewCommand = removeViewCommandProvider(CreateCommandOptions(GetParent));
            EditViewCommand = editViewCommandProvider(CreateCommandOptions(GetParent));
            // The command parameter must be a MoveData; anything else is ignored by MoveViewAsync.
            MoveViewCommand = new RelayCommandAsync(MoveViewAsync);
            NavigateBackCommand = new RelayCommand(() => NavigateBackRequested?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler NavigateBackRequested;
        public event EventHandler<ViewNavigatedEventArgs> NavigationRequested;
        public event EventHandler<DoubleClickEventArgs> DoubleClick;

        public ICommand NavigateToParentCommand { get; }
        public ICommand RemoveViewCommand { get; }
        public ICommand EditViewCommand { get; }
        public ICommand MoveViewCommand { get; }
        public ICommand NavigateBackCommand { get; }
        public AddViewButtonViewModel AddButtonViewModel { get; }
        public Visibility AddViewButtonVisibility
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public ViewItemModel RootItem
        {
            get => Get<ViewItemModel>();
            set
            {
                Set(value);

                // Assigning null leaves SelectedFolder unchanged; any other root also becomes the
                // open folder.
                if (value != null)
                {
                    SelectedFolder = value;
                }
            }
        }

        public ViewItemModel SelectedFolder
        {
            get => Get<ViewItemModel>();
            set
            {
                // Skipping equal assignments avoids needless work, including possibly re-fetching
                // a permission cache and moving the event subscription.
                if (value == SelectedFolder)
                {
                    return;
                }

                // A null folder, or one whose frame isn't a FolderViewFrame, disables the add
                // button; visibility is decided separately below.
                AddButtonViewModel.IsEnabled = value?.ViewFrame is FolderViewFrame;
                Set(value);
                UpdateAddViewButtonVisibility(value);
            }
        }

        public ViewItemModel SelectedItem
        {
            get => Get<ViewItemModel>();
            set
            {
                // Clearing the old item's IsSelected flag first keeps at most one model flagged as
                // selected through this property.
                if (SelectedItem != null)
                {
                    SelectedItem.IsSelected = false;
                }

                Set(value);

                if (value != null)
                {
                    value.IsSelected = true;
                }
            }
        }

        public ViewItemModel ScrollToItem
        {
            get => Get<ViewItemModel>();
            set
            {
                Set(value);
            }
        }

        public ViewItemModel NavigateToView
        {
            get => Get<ViewItemModel>();
            set
            {
                // Folders and frameless items can't be navigated to, so such assignments are
                // silently dropped. Null is still accepted and clears the current target.
                if (value != null && (value.ViewFrame == null || value.ViewFrame is FolderViewFrame))
                {
                    return;
                }

                if (NavigateToView != null)
                {
                    NavigateToView.IsNavigatedTo = false;
                }

                Set(value);
                if (value != null)
                {
                    value.IsNavigatedTo = true;
                    // Listeners receive the LayoutItem, not the ViewItemModel, only when a real
                    // view becomes the target.
                    NavigationRequested?.Invoke(this, new ViewNavigatedEventArgs(value.LayoutItem));
                }
            }
        }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsDragging
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Filter
        {
            get => Get<string>();
            set
            {
                Set(value);
                // When the filter is cleared, the selected item is scrolled back into view.
                if (string.IsNullOrWhiteSpace(value))
                {
                    ScrollToItem = SelectedItem;
                }
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Removing the handler before adding it keeps a repeated load from subscribing twice.
            if (permissionCache != null)
            {
                permissionCache.PermissionsChanged -= OnPermissionsChanged;
                permissionCache.PermissionsChanged += OnPermissionsChanged;
                AddViewButtonVisibility = permissionCache.Permissions.CanEditViews ? Visibility.Visible : Visibility.Collapsed;
            }

            // RootItem must already be set here, because it is dereferenced without a check.
            RootItem.Children.CollectionChanged += RootOnCollectionChanged;
            TrySelectInitialRootFolder();

            NotifyAllPropertiesChanged();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            RootItem.Children.CollectionChanged -= RootOnCollectionChanged;
            if (permissionCache != null)
            {
                permissionCache.PermissionsChanged -= OnPermissionsChanged;
            }
        }

        public void SetSelection(LayoutItem item)
        {
            // The exact layout item is searched for first. If it isn't found, any node sharing the
            // same view frame is accepted instead.
            var viewItem = FindItem(item, RootItem);
            if (viewItem == null)
            {
                viewItem = FindViewFrame(item, RootItem);
                if (viewItem == null)
                {
                    // item could not be found (child is filtered from navigation)
                    return;
                }
            }

            // The folder change is queued before the item selection, at the same priority, so it
            // runs first and the item is selected inside its own folder.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                SelectedFolder = viewItem.Parent;
                CommandManager.InvalidateRequerySuggested();
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);

            SetSelection(viewItem);
        }

        public void ClearSelection()
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                SelectedItem = null;
                CommandManager.InvalidateRequerySuggested();
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        public void ClearNavigation()
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                NavigateToView = null;
                CommandManager.InvalidateRequerySuggested();
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        public void SelectNext()
        {
            if (SelectedFolder == null || !SelectedFolder.Children.Any())
            {
                return;
            }

            if (SelectedItem == null)
            {
                SetSelection(SelectedFolder.Children.First());
                return;
            }

            // The index wraps around; with three children and the last (index 2) selected, 3
            // becomes 0. An item not in the folder gives -1 from IndexOf, so the first child is
            // picked.
            var index = SelectedFolder.Children.IndexOf(SelectedItem);
            index++;
            if (index >= SelectedFolder.Children.Count)
            {
                index = 0;
            }
            var viewItemModel = SelectedFolder.Children.ElementAt(index);
            SetSelection(viewItemModel);
        }

        public void SelectPrevious()
        {
            if (SelectedFolder == null || !SelectedFolder.Children.Any())
            {
                return;
            }

            if (SelectedItem == null)
            {
                SetSelection(SelectedFolder.Children.Last());
                return;
            }

            // The mirror of SelectNext: index 0 wraps to Count - 1, and an item not found (-1
            // becomes -2) also lands on the last child.
            var index = SelectedFolder.Children.IndexOf(SelectedItem);
            index--;
            if (index < 0)
            {
                index = SelectedFolder.Children.Count - 1;
            }
            var viewItemModel = SelectedFolder.Children.ElementAt(index);

            SetSelection(viewItemModel);
        }

        /// <summary>
        /// Returns null for any type not registered in the constructor.
        /// </summary>
        public ICommand GetViewCommand(Type typeofCommand)
            => viewCommands.TryGetValue(typeofCommand, out var command) ? command : null;

        /// <summary>
        /// Raised from DoubleClickBehavior for both double clicks and the Return key.
        /// </summary>
        internal void OnDoubleClick(IEnumerable<ViewItemModel> items)
            => DoubleClick?.Invoke(this, new DoubleClickEventArgs(items));

        private void SetSelection(ViewItemModel view)
        {
            // Seems that WPF ignores equal assignment (doesn't try to force a reselection).
            // Hack: set the item to null first to force the assignment to take effect...
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                SelectedItem = null;
                SelectedItem = view;

                // ScrollToItem is set as well, so the view brings the reselected item into view.
                // Requery then refreshes command CanExecute states.
                ScrollToItem = view;
                CommandManager.InvalidateRequerySuggested();

            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private CommandOptions CreateCommandOptions(Func<FolderViewFrame> getParentFunc = null)
        {
            return new CommandOptions(this, getParentFunc);
        }

        /// <summary>
        /// Null when nothing is open or the open node isn't a FolderViewFrame.
        /// </summary>
        private FolderViewFrame GetParent()
        {
            return SelectedFolder?.ViewFrame as FolderViewFrame;
        }

        private void UpdateAddViewButtonVisibility(ViewItemModel folder)
        {
            // Folders without a frame or with an empty server id never offer the add button.
            if (folder?.ViewFrame == null || folder.ViewFrame.ServerId == ServerId.Empty)
            {
                AddViewButtonVisibility = Visibility.Collapsed;
                return;
            }

            // The cache is kept per server, so staying on the same server just rereads its
            // permissions without touching subscriptions.
            if (permissionCache != null && permissionCache.Permissions.ServerId == folder.ViewFrame.ServerId)
            {
                AddViewButtonVisibility = permissionCache.Permissions.CanEditViews ? Visibility.Visible : Visibility.Collapsed;
                return;
            }

            if (permissionCache != null)
            {
                // The old server's cache is unsubscribed before switching, so only the current
                // server's changes update the button.
                permissionCache.PermissionsChanged -= OnPermissionsChanged;
            }

            permissionCache = cacheService.TryGetCache<IUserPermissionCache>(folder.ViewFrame.ServerId);

            // A server with no permission cache collapses the button. permissionCache then stays
            // null, so the next folder on that server looks it up again.
            if (permissionCache == null)
            {
                AddViewButtonVisibility = Visibility.Collapsed;
                return;
            }

            AddViewButtonVisibility = permissionCache.Permissions.CanEditViews ? Visibility.Visible : Visibility.Collapsed;
            permissionCache.PermissionsChanged += OnPermissionsChanged;
        }

        private async Task MoveViewAsync(object param)
        {
            if (!(param is MoveData data))
            {
                return;
            }

            // Starting a move cancels one still in flight, so only the newest request keeps its
            // token.
            if (moveCts != null)
            {
                moveCts.Cancel();
                moveCts.Dispose();
                moveCts = null;
            }

            var item = data.Item.LayoutItem;

            try
            {
                // The move is sent as a single-entry list describing the dragged item's current
                // layout entry.
                var viewFrames = new List<FolderLayoutItemDto>
                {
                    new (item.ServerId, item.Id, item.Version, item.ViewFrame.Id.Value, item.LayoutIndex, item.ForcedQuality)
                };
                Log.Info($"Moving view: [{item.ViewFrame?.Name}] to parent: [{item.Parent?.Name}] " + $"to position [{data.Index}]");
                moveCts = new CancellationTokenSource();
                var token = moveCts.Token;
                // The target is the item's Parent id and data.Index. ConfigureAwait(true) resumes
                // on the captured context before the finally block runs.
                await viewFacade.MoveAsync(viewFrames, item.Parent.Id.Value, data.Index, token).ConfigureAwait(true);
            }
            catch (Exception ex) when(ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
            finally
            {
                moveCts?.Dispose();
                moveCts = null;
            }
        }

        /// <summary>
        /// Depth-first search in child order that returns the first node whose LayoutItem matches
        /// by ==, or null if none does.
        /// </summary>
        private static ViewItemModel FindItem(LayoutItem item, ViewItemModel parent)
        {
            foreach (var child in parent.Children)
            {
                if (child.LayoutItem == item)
                {
                    return child;
                }

                var match = FindItem(item, child);
                if (match != null)
                {
                    return match;
                }
            }

            return null;
        }

        /// <summary>
        /// Same traversal as FindItem, but it matches on the view frame, so it can land on a
        /// different layout entry that shows the same frame.
        /// </summary>
        private static ViewItemModel FindViewFrame(LayoutItem item, ViewItemModel parent)
        {
            foreach (var child in parent.Children)
            {
                if (child.ViewFrame == item.ViewFrame)
                {
                    return child;
                }

                var match = FindViewFrame(item, child);
                if (match != null)
                {
                    return match;
                }
            }

            return null;
        }

        private void TrySelectInitialRootFolder()
        {
            // A folder that is a direct child of the root is kept. Any other folder, including the
            // root itself, is re-chosen below.
            if (RootItem.Children.Contains(SelectedFolder))
            {
                return;
            }

            // With two or more children the root itself is shown. With exactly one, that child is
            // opened as the top folder. With none, the result is null.
            SelectedFolder = RootItem.Children.Count > 1
                ? RootItem
                : RootItem.Children.FirstOrDefault();
        }

        private void RootOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding or removing root children can change which folder should be the top, so the
            // choice is re-run.
            TrySelectInitialRootFolder();
        }

        private void OnPermissionsChanged(object sender, PermissionsChangedEventArgs e)
        {
            // The event's new permissions are used directly; the server id is not checked here,
            // since only the current server's cache is subscribed.
            AddViewButtonVisibility = e.NewPermissions.CanEditViews ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
