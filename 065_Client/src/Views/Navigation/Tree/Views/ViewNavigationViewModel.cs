/*
 * Backs the views navigation tree. It holds the full RootItem tree and an InternalRootItem, which
 * is either that root or one server's subtree, and drives selection, navigation, moving, editing
 * and removal over it. Commands are built once in the constructor and looked up by type.
 * EditCommand and RemoveCommand act on the multi-selected items below InternalRootItem.
 * SetInternalRoot recomputes the visible root when RootItem, the server filter or the root's
 * children change, the last only while loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.Cache.Permission;
using CA.Core.Telemetering;
using Client.Views.Data;
using Client.Views.Navigation.Commands;
using Client.Views.Navigation.Private;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Services.Views.Layout;
using Client.Views.Navigation.Tree.Views.Behaviors;
using Telvonex.ClientCommunication.Servers;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Client.Properties;

namespace Client.Views.Navigation.Tree.Views
{
    public class ViewNavigationViewModel : ViewModelBase, IViewNavigationViewModel
    {
        private readonly IViewFacade viewFacade;
        private readonly IProgressService progressService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IUserPermissionsCacheService permissionsCacheService;

        /// <summary>
        /// Holds one command instance per command type, filled in the constructor and read through
        /// GetViewCommand; Add would throw if a type were registered twice.
        /// </summary>
        private readonly IDictionary<Type, ICommand> viewCommands = new Dictionary<Type, ICommand>();

        public ViewNavigationViewModel(
            IViewFacade viewFacade,
            IProgressService progressService,
            IGeneralUserSettings generalUserSettings,
            IUserPermissionsCacheService permissionsCacheService,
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
            this.viewFacade = viewFacade;
            this.progressService = progressService;
            this.generalUserSettings = generalUserSettings;
            this.permissionsCacheService = permissionsCacheService;

            // Each command receives its own CommandOptions pointing back at this view model, with
            // no parent function.
            viewCommands.Add(typeof(RemoveViewCommand), removeViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(EditViewCommand), editViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddCameraViewCommand), addCameraViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddGridViewCommand), addGridViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddGroupViewCommand), addGroupViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddMapViewCommand), addMapViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddSequenceViewCommand), addSequenceViewCommandProvider(CreateCommandOptions()));
            viewCommands.Add(typeof(AddWebpageViewCommand), addWebpageViewCommandProvider(CreateCommandOptions()));

            // Only the add button gets GetParent, so its target folder is derived from the
            // selection at the moment it asks.
            AddButtonViewModel =
                addViewButtonViewModelProvider(CreateCommandOptions(getParentFunc: GetParent));

            EditCommand = new RelayCommand(EditView, CanEditView);
            RemoveCommand = new RelayCommand(RemoveView, CanRemoveView);

            Name = Properties.Resources.SidebarNavigationViewModel_SidebarNavigationViewModel_Views;
        }

        public event EventHandler NavigateBackRequested;

        public event EventHandler<DoubleClickEventArgs> DoubleClick;

        public event EventHandler<ViewNavigatedEventArgs> NavigationRequested;

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// The value is stored in the user settings rather than a field, and each set also sends a
        /// UserSettingsChanged telemetry event with the value as "True" or "False" in invariant
        /// culture.
        /// </summary>
        public bool LockTreeViewNavigation
        {
            get => generalUserSettings.IsTreeViewNavigationLocked;
            set
            {
                generalUserSettings.IsTreeViewNavigationLocked = value;
                var properties = new TelemetryProperties
                    { { TelemetryProperty.EnableTreeViewNavigation, value.ToString(System.Globalization.CultureInfo.InvariantCulture) } };
                Telemetry.Event(TelemetryCategory.Command, "UserSettingsChanged", properties);
            }
        }

        /// <summary>
        /// False when the permission cache or its totals are null; OnTotalPermissionsChanged raises
        /// the change notification so bindings read it again.
        /// </summary>
        public bool IsLockButtonEnabled => permissionsCacheService?.TotalPermissions?.CanEditViews == true;

        public string AutomationId => "views_tab";
        public bool IsBeta => false;

        public ServerId? FilterOnServerId
        {
            get => Get<ServerId?>();
            set
            {
                Set(value);
                // The visible root is recomputed right after storing, so a server id narrows the
                // tree to that server and null widens it again; RootItem must already be set.
                SetInternalRoot();
            }
        }

        public ICommand RemoveCommand { get; set; }

        public ICommand EditCommand { get; set; }

        public static Visibility ButtonPanelVisibility => Visibility.Visible;
        public string Filter
        {
            get => Get<string>();
            set => Set(value);
        }

        public ViewItemModel InternalRootItem
        {
            get => Get<ViewItemModel>();
            set => Set(value);
        }

        public ViewItemModel RootItem
        {
            get => Get<ViewItemModel>();
            set
            {
                // The old root is unhooked first so a replaced tree no longer triggers
                // SetInternalRoot.
                if (RootItem != null)
                {
                    RootItem.Children.CollectionChanged -= RootOnCollectionChanged;
                }

                Set(value);

                if (value != null)
                {
                    SetInternalRoot();
                }

                // Before loading, the subscription is left to OnLoaded, which attaches it itself.
                if (isLoaded && RootItem != null)
                {
                    RootItem.Children.CollectionChanged += RootOnCollectionChanged;
                }
            }
        }

        public AddViewButtonViewModel AddButtonViewModel { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            isLoaded = true;

            SetInternalRoot();

            // Removing before adding keeps a single subscription even if the RootItem setter
            // already attached one.
            RootItem.Children.CollectionChanged -= RootOnCollectionChanged;
            RootItem.Children.CollectionChanged += RootOnCollectionChanged;

            permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            isLoaded = false;

            // Child changes made while unloaded are picked up only at the next OnLoaded, which
            // recomputes the root.
            RootItem.Children.CollectionChanged -= RootOnCollectionChanged;

            permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
        }

        public void UnSelectAll()
        {
            InternalRootItem.SetMultiSelectDescendents(false);
        }

        public void SelectAll()
        {
            InternalRootItem.SetMultiSelectDescendents(true);
        }

        /// <summary>
        /// Tries the exact layout item first; if no node holds it, falls back to any node showing
        /// the same view frame.
        /// </summary>
        public void SetSelection(LayoutItem item)
        {
            var viewModel = SelectView(item, InternalRootItem);

            // SelectView has already cleared every other selection below InternalRootItem, so the
            // fallback only has to mark its own matches.
            if (viewModel == null)
            {
                SelectViewFrame(item, InternalRootItem);
            }
        }

        public void SetSelection(ViewItemModel itemViewModel, bool isSelected = true)
        {
            Parameter.RequiresNotNull(itemViewModel, nameof(itemViewModel));
            SetSelection(new List<ViewItemModel> { itemViewModel }, isSelected);
        }

        public void SetSelection(IEnumerable<ViewItemModel> itemViewModels, bool isSelected)
        {
            Parameter.RequiresNotNull(itemViewModels, nameof(itemViewModels));

            foreach (var itemViewModel in itemViewModels)
            {
                itemViewModel.IsMultiSelected = isSelected;

                // Ancestors are expanded only when selecting, so deselection never opens folders.
                if (isSelected)
                {
                    itemViewModel.ExpandAncestors();
                }
            }
        }

        public void Navigate(ViewItemModel itemViewModel)
        {
            // A null item, an item without a view frame and a folder raise no navigation.
            if (itemViewModel?.ViewFrame == null || itemViewModel.ViewFrame is FolderViewFrame)
            {
                return;
            }

            NavigationRequested?.Invoke(this, new ViewNavigatedEventArgs(itemViewModel.LayoutItem));
        }

        public void NavigateBack()
        {
            NavigateBackRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null rather than throwing for a type that the constructor did not register.
        /// </summary>
        public ICommand GetViewCommand(Type typeofCommand)
        {
            if (!viewCommands.TryGetValue(typeofCommand, out var command))
            {
                return null;
            }

            return command;
        }

        public void Move(FolderViewFrame parent, IEnumerable<ViewItemModel> itemsToMove, int layoutIndex)
        {
            Parameter.RequiresNotNull(parent, nameof(parent));
            Parameter.RequiresNotNull(itemsToMove, nameof(itemsToMove));

            // An empty selection returns before any progress dialog is shown or any server call is
            // made.
            if (!itemsToMove.Any()) return;

            // The layout items are materialized now, before the async work starts, so they are
            // fixed when the move begins.
            var children = itemsToMove.Select(item => item.LayoutItem).ToList();
            progressService
                .ShowProgressAsync(this, async (model, ct) =>
                {
                    model.Title = Properties.Resources.Views_New_GridViewFrameName;
                    model.Message = Properties.Resources.Views_MovingView;
                    model.AddErrorMessage<Exception>(Properties.Resources.Views_MoveView_Failed);

                    var viewNames = string.Join(" - ", children.Select(item => item.ViewFrame?.Name));
                    Log.Info($"Moving views: [{viewNames}] to parent: [{parent.Name}]" + $" to position [{layoutIndex}]");
                    // Each moved item is described by its server, id, version, view frame id,
                    // current index and forced quality; ViewFrame.Id is read with .Value, so each
                    // item needs a view frame with an id.
                    var layoutDtos = children.Select(c => new FolderLayoutItemDto(c.ServerId, c.Id, c.Version, c.ViewFrame.Id.Value, c.LayoutIndex, c.ForcedQuality));

                    await viewFacade.MoveAsync(layoutDtos.ToList(), parent.Id.Value, layoutIndex, ct);
                })
                .FailOnFaulted();
        }

        internal void OnDoubleClick(IEnumerable<ViewItemModel> items)
        {
            DoubleClick?.Invoke(this, new DoubleClickEventArgs(items));
        }

        /// <summary>
        /// Picks the folder the add button targets from the multi-selection. For example, two
        /// selected views that share folder F give F. Adding a folder to that selection, or picking
        /// views from different folders, gives the first server root instead, and so does an empty
        /// selection.
        /// </summary>
        private FolderViewFrame GetParent()
        {
            if (InternalRootItem == null)
            {
                return null;
            }

            var selectedItems = InternalRootItem.GetMultiSelectedDescendents().ToList();
            var firstSelected = selectedItems.FirstOrDefault();
            var selectedCount = selectedItems.Count;
            switch (selectedCount)
            {
                case 0:
                    return GetFirstServerRoot();
                case 1:
                    // With one item, a selected folder is its own target; otherwise the item's
                    // parent folder is, or null if that parent is no folder.
                    return firstSelected?.ViewFrame as FolderViewFrame ?? firstSelected?.Parent?.ViewFrame as FolderViewFrame;
                default:
                    return selectedItems.Any(item => item.ViewFrame is FolderViewFrame) ? GetFirstServerRoot()
                        : selectedItems.Any(item => firstSelected == null || firstSelected.Parent != item.Parent) ? GetFirstServerRoot()
                        : firstSelected?.Parent?.ViewFrame as FolderViewFrame;
            }
        }

        /// <summary>
        /// Without a filter this is the first child's frame; with a filter, it is the first child
        /// on that server. If no child matches, or its frame is not a RootViewFrame, the top root's
        /// own frame is used.
        /// </summary>
        private RootViewFrame GetFirstServerRoot() =>
            RootItem.Children.FirstOrDefault(r =>
                     FilterOnServerId.HasValue == false || r.ViewFrame.ServerId == FilterOnServerId)?.ViewFrame as RootViewFrame ?? RootItem.ViewFrame as RootViewFrame;
        private CommandOptions CreateCommandOptions(Func<FolderViewFrame> getParentFunc = null)
        {
            return new CommandOptions(this, getParentFunc);
        }

        /// <summary>
        /// Walks the whole subtree depth-first, marking nodes whose LayoutItem equals the target
        /// and unmarking all others, so any earlier selection is replaced. A parent is expanded
        /// when a match lies anywhere below it, which opens the full path down to it. The starting
        /// node itself is neither marked nor unmarked.
        /// </summary>
        private static ViewItemModel SelectView(LayoutItem item, ViewItemModel parent)
        {
            ViewItemModel viewModel = null;

            foreach (var child in parent.Children)
            {
                if (child.LayoutItem == item)
                {
                    viewModel = child;
                    child.IsMultiSelected = true;
                }
                else
                {
                    child.IsMultiSelected = false;
                }

                // Recursing into every child, even after a match, is what clears selections deeper
                // in the tree; a match found deeper becomes the returned node.
                var v = SelectView(item, child);
                if (v != null)
                {
                    viewModel = v;
                }
            }

            if (viewModel != null)
            {
                parent.IsExpanded = true;
            }

            return viewModel;
        }

        /// <summary>
        /// Follows the same walk as SelectView but matches on the view frame, so every node showing
        /// that frame is marked; with a null item, nodes without a view frame match.
        /// </summary>
        private static ViewItemModel SelectViewFrame(LayoutItem item, ViewItemModel parent)
        {
            ViewItemModel viewModel = null;

            foreach (var child in parent.Children)
            {
                if (child.ViewFrame == item?.ViewFrame)
                {
                    viewModel = child;
                    child.IsMultiSelected = true;
                }
                else
                {
                    child.IsMultiSelected = false;
                }

                var v = SelectViewFrame(item, child);
                if (v != null)
                {
                    viewModel = v;
                }
            }

            if (viewModel != null)
            {
                parent.IsExpanded = true;
            }

            return viewModel;
        }

        private bool CanEditView()
        {
            var selectedDescendents = InternalRootItem?.GetMultiSelectedDescendents().ToList();
            // Edit is offered for exactly one selected item, and only when the edit command
            // accepts that item's layout item; a missing internal root gives false.
            return selectedDescendents?.Count == 1 &&
                   GetViewCommand(typeof(EditViewCommand))
                       .CanExecute(selectedDescendents.First().LayoutItem);
        }

        private void EditView()
        {
            var selectedDescendents = InternalRootItem.GetMultiSelectedDescendents().ToList();
            if (selectedDescendents.Count == 1)
            {
                GetViewCommand(typeof(EditViewCommand))
                    .Execute(selectedDescendents.First().LayoutItem);
            }
        }

        private bool CanRemoveView()
        {
            var selectedDescendents = InternalRootItem?.GetMultiSelectedDescendents().ToList();
            // A missing internal root or an empty selection disables removal.
            if (selectedDescendents is not { Count: > 0 })
            {
                return false;
            }

            // Each selected item must pass the remove command's check on its own, while RemoveView
            // hands the command the whole list at once.
            return selectedDescendents.All(itemViewModel => GetViewCommand(typeof(RemoveViewCommand))
                                                         .CanExecute(itemViewModel.LayoutItem));
        }

        private void RemoveView()
        {
            GetViewCommand(typeof(RemoveViewCommand))
                .Execute(InternalRootItem.GetMultiSelectedDescendents()
                                        .Select(i => i.LayoutItem)
                                        .ToList());
        }

        private void RootOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetInternalRoot();
        }

        /// <summary>
        /// Chooses which node the tree shows as its root. A server filter picks that server's
        /// child, or RootItem if none matches. Without a filter, a root with exactly one child
        /// shows that child, and otherwise shows RootItem itself. For example, with servers A and B
        /// the root is RootItem; removing B leaves a count of 1 and switches to A, and adding B
        /// back returns to RootItem through the last branch.
        /// </summary>
        private void SetInternalRoot()
        {
            if (FilterOnServerId != null)
            {
                InternalRootItem = RootItem.Children.FirstOrDefault(c => c.ViewFrame.ServerId == FilterOnServerId)
                                    ?? RootItem;
                return;
            }

            if (InternalRootItem == null)
            {
                InternalRootItem = RootItem.Children.Count == 1 ? RootItem.Children.First() : RootItem;
                return;
            }

            // After the first call, the remaining branches assign only when the current root
            // differs from the one the rules pick.
            if (RootItem.Children.Count == 1 && InternalRootItem != RootItem.Children.First())
            {
                InternalRootItem = RootItem.Children.First();
                return;
            }

            if (RootItem != InternalRootItem && RootItem.Children.Count != 1)
            {
                InternalRootItem = RootItem;
            }
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLockButtonEnabled)));
        }

        /// <summary>
        /// True between OnLoaded and OnUnloaded; the RootItem setter reads it to decide whether to
        /// subscribe to the new root's children.
        /// </summary>
        private bool isLoaded;
    }
}
