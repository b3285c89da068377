/*
 * Represents one node of the live-view tree of layout items, with recursive search, selection and
 * expansion over its Children. Initialize wires the children present at that moment: each parent
 * subscribes to its children's IsExpandedChanged, so expansion events bubble up level by level. It
 * also subscribes to Children.CollectionChanged, so children added or removed later are wired or
 * unwired. Clicks arrive through NavigateCommand, which uses the Ctrl and Shift flags to toggle,
 * replace or extend the selection, and asks the navigation service to open the layout item on a
 * plain click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation;
using Client.Application.ViewNavigation.Commands;
using Client.Common;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using IFilterableTreeViewItem = Client.Common.UI.IFilterableTreeViewItem;

namespace Client.LiveView.WorkspaceLiveView.ViewRoot
{
	public class TreeViewItemViewModel : SelectableItemViewModelBase, IViewFrameIconViewModel, IFilterableTreeViewItem
	{
		private readonly IViewContextMenuService viewContextMenuService;
		private readonly IMultiSelectionService multiSelectionService;
		private readonly IViewNavigationService navigationService;

		public TreeViewItemViewModel(Func<LayoutItem, GridIconControlViewModel> gridIconControlViewModelProvider, IViewNavigationService navigationService, IViewContextMenuService viewContextMenuService, IMultiSelectionService multiSelectionService, LayoutItem layoutItem = null)
		{
			this.viewContextMenuService = viewContextMenuService;
			this.multiSelectionService = multiSelectionService;
			this.navigationService = navigationService;
			Children = new ObservableCollection<IFilterableTreeViewItem>();

			LayoutItem = layoutItem;
			// Only grid frames get a grid icon view model. For any other frame, or when there is
			// no layout item, GridIconControlViewModel stays null.
			if (LayoutItem?.ViewFrame is GridViewFrame)
				GridIconControlViewModel = gridIconControlViewModelProvider(LayoutItem);
			
			// A right click only sets a flag. FindRightClickedItem later walks the tree to find
			// the node that carries it.
			MouseRightButtonDownCommand = new RelayCommand(() => IsRightClicked = true);
			NavigateCommand = new RelayCommand(Navigate);
		}

		public event EventHandler<TreeViewItemEventArgs> IsExpandedChanged;
		public ICommand MouseRightButtonDownCommand { get; set; }
		public ICommand NavigateCommand { get; set; }

		public bool IsCtrlPressed
		{
			get { return Get<bool>(); }
			set { Set<bool>(value); }
		}

		public bool IsShiftPressed
		{
			get { return Get<bool>(); }
			set { Set<bool>(value); }
		}

		public bool IsRightClicked { get; set; }

		public IEnumerable<MenuItemViewModelBase> ContextMenuItems
		{
			// A new set of menu items is built on every read, for the current LayoutItem.
			get { return viewContextMenuService.CreateMenuItems(LayoutItem, CreateCommandOptions()); }
		}

		public string ToolTip
		{
			get { return Name; }
		}

		public GridIconControlViewModel GridIconControlViewModel
		{
			get { return Get<GridIconControlViewModel>(); }
			private set { Set<GridIconControlViewModel>(value); }
		}

		public string Name
		{
			// Underscores are doubled because WPF treats a single underscore in text as an access
			// key marker. This reads ViewFrame.Name directly, so the node needs a layout item with
			// a view frame.
			get { return ViewFrame.Name.Replace("_", "__"); }
		}

		public bool IsFolder
		{
			get { return ViewFrame is FolderViewFrame; }
		}

		public bool IsHighLighted
		{
			get { return Property(() => IsHighLighted); }
			set
			{
				if (IsHighLighted != value)
					Property(() => IsHighLighted, value);
			}
		}

		public bool IsExpanded
		{
			get { return Property(() => IsExpanded); }
			set
			{
				// The guard makes IsExpandedChanged fire only on a real change. The event is
				// raised after the new value is stored, so handlers see the new value.
				if (IsExpanded != value)
				{
					Property(() => IsExpanded, value);
					OnIsExpandedChanged(new TreeViewItemEventArgs(this));
				}
			}
		}

		public TreeViewItemViewModel Parent
		{
			get { return Property(() => Parent); }
			set { Property(() => Parent, value); }
		}

		public ObservableCollection<IFilterableTreeViewItem> Children
		{
			get { return Property(() => Children); }
			private set { Property(() => Children, value); }
		}

		IEnumerable<IFilterableTreeViewItem> IFilterableTreeViewItem.Children
		{
			get { return Children; }
		}

		public LayoutItem LayoutItem
		{
			get { return Property(() => LayoutItem); }
			set
			{
				Property(() => LayoutItem, value);
				// LayoutItemId is computed from LayoutItem, so its change notification is raised
				// here as well.
				OnPropertiesChanged(() => LayoutItemId);
			}
		}

		public ViewFrame ViewFrame => LayoutItem?.ViewFrame;

		public int? LayoutItemId
		{
			get { return HasLayoutItem ? LayoutItem.Id : default(int?); }
		}

		public bool HasLayoutItem
		{
			get { return LayoutItem != null; }
		}

		public bool HasLayoutItemWithId
		{
			get { return HasLayoutItem && LayoutItemId != null; }
		}

		public IList<TreeViewItemViewModel> SelectedItems
		{
			get
			{
				// The subtree is walked depth first, parent before children, so the list comes out
				// in tree order. The loop casts every child to TreeViewItemViewModel.
				var result = new List<TreeViewItemViewModel>();
				if (IsSelected)
					result.Add(this);
				foreach (TreeViewItemViewModel child in Children)
					result.AddRange(child.SelectedItems);
				return result;
			}
		}

		public TreeViewItemViewModel SelectedItem
		{
			get
			{
				if (IsSelected)
					return this;

				// Select is lazy, so the search stops at the first selected node in depth-first
				// order. It returns null when nothing is selected.
				return Children
					.Select(child => ((TreeViewItemViewModel)child).SelectedItem)
					.FirstOrDefault(item => item != null);
			}
		}

		public bool IsExcluded { get; set; }

		/// <summary>
		/// Wires this subtree recursively. Must be paired with Uninitialize, or the handlers are
		/// attached twice.
		/// </summary>
		public void Initialize()
		{
			// The loop runs over a snapshot list. Each child is subscribed to before its own
			// subtree is initialized, so an expansion deep in the tree is re-raised by every
			// ancestor in turn.
			foreach (var child in Children.Where(c => c is TreeViewItemViewModel).Cast<TreeViewItemViewModel>().ToList())
			{
				child.IsExpandedChanged += ChildIsExpandedChanged;
				child.Initialize();
			}
			Children.CollectionChanged += ChildrenCollectionChanged;
			
			// A node that is already selected at initialization is recorded as the last selected
			// one, because no selection change event will report it.
			if (IsSelected)
				multiSelectionService.LastSelectedView = this;

			IsSelectedChanged += OnSelectionChanged;
		}

		public void Uninitialize()
		{
			// The unsubscriptions mirror Initialize, recursively across the subtree.
			Children.CollectionChanged -= ChildrenCollectionChanged;
			IsSelectedChanged -= OnSelectionChanged;
			foreach (var child in Children.Where(c => c is TreeViewItemViewModel).Cast<TreeViewItemViewModel>().ToList())
			{
				child.IsExpandedChanged -= ChildIsExpandedChanged;
				child.Uninitialize();
			}
		}

		public void AddNewChildren(IEnumerable<TreeViewItemViewModel> newChildren)
		{
			// Clear raises a Reset, for which ChildrenCollectionChanged does nothing. Each Add is
			// reported on its own, so once this node has subscribed to the collection, every new
			// child is initialized and wired.
			Children.Clear();
			foreach (var item in newChildren)
				Children.Add(item);
		}

		public void ExpandItems(IEnumerable<int> layoutItemIds)
		{
			// Nodes without an id are not expanded themselves, but their children are still
			// visited.
			if (HasLayoutItemWithId)
			{
				if (layoutItemIds.Contains(LayoutItemId.Value))
					IsExpanded = true;
			}

			foreach (TreeViewItemViewModel child in Children)
				child.ExpandItems(layoutItemIds);
		}

		public void SelectItem(DatabaseModel layoutItem)
		{
			// A null model, or a model without an Id, clears the whole selection from this node
			// down instead.
			if (layoutItem != null)
			{
				if (layoutItem.Id.HasValue)
				{
					SelectItem(layoutItem.Id.Value);
					return;
				}
			}

			UnselectAllItems();
		}

		public void SelectItem(int layoutItemId)
		{
			var item = FindItem(layoutItemId);
			if (item != null)
			{
				// Expansion starts at the parent, so every ancestor up to the root is opened while
				// the found node keeps its own expanded state.
				ExpandItemsUpToRoot(item.Parent);
				item.SetSelection(true);
			}
		}

		public void SelectAllItems()
		{
			// A node without a view frame is skipped, but its children are still selected.
			if (ViewFrame != null)
				SetSelection(true);
			
			foreach (TreeViewItemViewModel child in Children)
				child.SelectAllItems();
		}

		public void UnselectAllItems()
		{
			// SetSelection leaves excluded nodes unchanged, so they keep their current state.
			SetSelection(false);
			foreach (TreeViewItemViewModel child in Children)
				child.UnselectAllItems();
		}

		public void SelectItemByViewFrameId(int viewFrameId)
		{
			var treeView = FindItemByViewFrameId(viewFrameId);
			if (treeView != null)
				treeView.SetSelection(true);
		}

		public T GetChild<T>() where T : TreeViewItemViewModel
		{
			// Returns the first node of type T in depth-first order, starting with this node.
			if (this is T)
				return (T)this;

			return Children
					.Select(child => ((TreeViewItemViewModel)child).GetChild<T>())
					.FirstOrDefault(t => t != null);
		}

		public TreeViewItemViewModel FindRightClickedItem()
		{
			if (IsRightClicked)
				return this;

			foreach (TreeViewItemViewModel child in Children)
			{
				var item = child.FindRightClickedItem();
				if (item != null)
					return item;
			}

			return null;
		}

		public TreeViewItemViewModel FindCamera(Common.Cameras.Data.CameraModel camera)
		{
			var cameraLayoutItem = LayoutItem?.ViewFrame as CameraViewFrame;
			// Both the camera id and the server id must match.
			if (cameraLayoutItem != null && cameraLayoutItem.CameraId == camera.Id && cameraLayoutItem.CameraServerId == camera.ServerId)
				return this;

			return Children
						.Cast<TreeViewItemViewModel>()
						.Select(child => child.FindCamera(camera))
						.FirstOrDefault(itemViewModel => itemViewModel != null);
		}
		
		public bool IsDescendent(TreeViewItemViewModel child)
		{
			// Direct children are checked first, then the search recurses. A node does not count
			// as its own descendant.
			if (Children.Contains(child))
				return true;

			return Children.Any(item => ((TreeViewItemViewModel)item).IsDescendent(child));
		}

		public void Unselect()
		{
			navigationService.UpdateSelectedLayoutItem(null);
		}
		
		public void UpdateSelection()
		{
			// IsSelected is set directly because SetSelection would ignore excluded nodes, so this
			// forces every excluded node in the subtree to unselected.
			if (IsExcluded)
				IsSelected = false;

			foreach (TreeViewItemViewModel child in Children)
				child.UpdateSelection();
		}

		public object[] GetFilterableObjects()
		{
			// LayoutItem is read without a null check. A group frame contributes its own name
			// followed by every name beneath it; any other node contributes only its own name.
			var folderViewFrame = LayoutItem.ViewFrame as GroupViewFrame;
			if (folderViewFrame != null)
			{
				var objects = new List<object> { Name };
				foreach (var child in Children)
					objects.AddRange(child.GetFilterableObjects());
				return objects.ToArray();
			}
			return new object[] { Name };
		}

		public Collection<TreeViewItemViewModel> ToList()
		{
			var result = new List<TreeViewItemViewModel>();
			// Nodes without a view frame are left out, but their descendants are still included,
			// in depth-first order.
			if (ViewFrame != null)
				result.Add(this);
			foreach (TreeViewItemViewModel child in Children)
				result.AddRange(child.ToList());
			return new Collection<TreeViewItemViewModel>(result);
		}

		public void SetSelectionAndExpandParent(bool select)
		{
			SetSelection(select);
			// Only the direct parent is expanded, unlike SelectItem, which expands every ancestor.
			if (select && Parent != null)
				Parent.IsExpanded = true;
		}

		internal TreeViewItemViewModel FindItemByViewFrameId(int viewFrameId)
		{
			// Returns the first node in depth-first order whose layout item refers to the given
			// view frame id, or null if there is none.
			if (HasLayoutItem && LayoutItem.ViewFrameId != null && LayoutItem.ViewFrameId == viewFrameId)
				return this;
			
			foreach (TreeViewItemViewModel child in Children)
			{
				var item = child.FindItemByViewFrameId(viewFrameId);
				if (item != null)
					return item;
			}

			return null;
		}

		internal TreeViewItemViewModel FindItem(int layoutItemId)
		{
			// Searches by layout item id, this node first, then the children depth first. It
			// returns null if the id is absent.
			if (LayoutItemId.HasValue && LayoutItemId.Value == layoutItemId)
				return this;

			foreach (TreeViewItemViewModel child in Children)
			{
				var item = child.FindItem(layoutItemId);
				if (item != null)
					return item;
			}

			return null;
		}

		protected virtual void OnIsExpandedChanged(TreeViewItemEventArgs e)
		{
			IsExpandedChanged?.Invoke(this, e);
		}

		protected virtual void ChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add, Remove and Reset are handled. Move and Replace reach the default branch
			// and throw.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (TreeViewItemViewModel child in e.NewItems)
					{
						// Initialize runs before the expand handler is subscribed. This is the
						// opposite order from Initialize on the parent, but both orders end with
						// the same wiring.
						child.Initialize();
						child.IsExpandedChanged += ChildIsExpandedChanged;
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (TreeViewItemViewModel child in e.OldItems)
					{
						// Unwiring runs in the reverse order of wiring: the parent unsubscribes,
						// then the child's subtree is unwired.
						child.IsExpandedChanged -= ChildIsExpandedChanged;
						child.Uninitialize();
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					break;
				default:
					throw new NotSupportedException("Specified action is not supported.");
			}
		}

		private TreeViewItemViewModel GetRoot()
		{
			if (Parent != null)
				return Parent.GetRoot();
			return this;
		}

		private static void ExpandItemsUpToRoot(TreeViewItemViewModel node)
		{
			while (node != null)
			{
				node.IsExpanded = true;
				node = node.Parent;
			}
		}

		private void Navigate()
		{
			var rootViewItem = GetRoot();
			LayoutItem layoutItem = null;
			// Ctrl-click on a selected node deselects it and stops. A plain click selects only
			// this node and navigates. Ctrl-click on an unselected node adds it without
			// navigating. Shift-click without Ctrl is handed to the multi-selection service. For
			// example, Shift-click on a selected node fails the first four tests and reaches
			// ShiftClicked, while Ctrl+Shift on an unselected node takes the Ctrl branch.
			if (IsSelected && IsCtrlPressed)
			{
				SetSelection(false);
				return;
			}
			else if (IsSelected && !IsCtrlPressed && !IsShiftPressed)
			{
				// Clearing starts at the root, so selections in other branches are dropped too.
				rootViewItem.UnselectAllItems();
				SetSelection(true);
				layoutItem = LayoutItem;
			}
			else if (!IsSelected && !IsCtrlPressed && !IsShiftPressed)
			{
				rootViewItem.UnselectAllItems();
				SetSelection(true);
				layoutItem = LayoutItem;
			}
			else if (!IsSelected && IsCtrlPressed)
			{
				SetSelection(true);
			}
			else if (IsShiftPressed)
			{
				multiSelectionService.ShiftClicked(this);
			}

			// Only the plain-click branches set layoutItem, so only they navigate; the root node
			// is passed along with the item.
			if (layoutItem != null)
				navigationService.Navigate(layoutItem, rootViewItem);
		}

		private void ChildIsExpandedChanged(object sender, TreeViewItemEventArgs e)
		{
			// Re-raising on this node passes a child's event up one level. The original args still
			// name the node that changed.
			OnIsExpandedChanged(e);
		}

		private CommandOptions CreateCommandOptions()
		{
			// MainWindow is null when there is no current application. The folder is read lazily
			// through the delegate when a command needs it.
			var window = System.Windows.Application.Current?.MainWindow;
			return new CommandOptions(window, this, () => ViewFrame as FolderViewFrame);
		}

		private void OnSelectionChanged(object sender, SelectedStateChangedEventArgs e)
		{
			if (IsSelected)
				multiSelectionService.LastSelectedView = this;
		}

		private void SetSelection(bool isSelected)
		{
			// Excluded nodes keep their selection state.
			if (!IsExcluded)
			{
				IsSelected = isSelected;
			}
		}
	}
}
