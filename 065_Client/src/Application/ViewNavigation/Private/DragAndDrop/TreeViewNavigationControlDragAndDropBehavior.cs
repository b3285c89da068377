/*
 * Lets the user drag items of a WPF tree of views and groups to reorder or regroup them, and
 * carries screen-drop data for a separate drop service. A left-button press records the start
 * point and the pressed item's data context. A mouse move past the system drag distance builds the
 * drag payload, collects the items being moved and runs DoDragDrop, which blocks until the drag
 * ends; cleanup follows it. While the drag is over the tree, the enter, over and leave handlers
 * work out the target row and which half of it the pointer is in. They also draw a floating drag
 * image and an insertion line, highlight or expand groups, and auto-scroll. On drop,
 * ItemDroppedCommand receives the source items, the target and an insert flag. Fields written by
 * earlier events, such as sourceItems, targetItem, isInFirstHalf and the adorners, are read by
 * later ones, so the event order matters.
 */
using Client.Common.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Server.UserPermission;
using Telvonex.ClientCommunication.Prism;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.LiveView.WorkspaceLiveView.ViewRoot;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.Application.ViewNavigation.Private.DragAndDrop
{
	public class TreeViewNavigationControlDragAndDropBehavior : BehaviorBase<TreeView>
	{
		/// <summary>
		/// Vertical zone of a row under the pointer, as returned by GetFolderPosition: top quarter,
		/// middle half or bottom quarter.
		/// </summary>
		private enum DragOverFolderPosition { Top, Middle, Bottom }

		/// <summary>
		/// Distance from the tree's top or bottom edge within which each DragOver scrolls by
		/// VerticalAutoScrollOffset; e.g. in a tree 300 high, a pointer at Y=270 is past 260, so
		/// the view scrolls down by 10.
		/// </summary>
		private const double VerticalAutoScrollTolerance = 40;
		private const double VerticalAutoScrollOffset = 10;

		private const double HorizontalAutoScrollTolerance = 40;
		private const double HorizontalAutoScrollOffset = 10;

		private const double DragAdornerOpacity = 0.8;
		/// <summary>
		/// Seconds measured since the last DragEnter or DragLeave routed through the tree; once
		/// reached, a hovered group is expanded.
		/// </summary>
		private const double HoverOverFolderTolerance = 0.5;

		/// <summary>
		/// The dragged view model is stored under this format only when edit access is granted;
		/// CanDropInViewNavigationPanel treats its absence as "no drop here".
		/// </summary>
		private readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

		/// <summary>
		/// Tree items whose AllowDrop was switched off while a dragged item's own subtree was
		/// hovered; RestoreNonAllowDropItems turns them back on at the next press.
		/// </summary>
		private readonly List<TreeViewItem> allowDropIsFalseList = new List<TreeViewItem>();
		/// <summary>
		/// Items being moved: the whole selection if the pressed item is selected, otherwise just
		/// the pressed item; cleared on press, filled when a drag starts, read on drop.
		/// </summary>
		private readonly List<TreeViewItemViewModel> sourceItems = new List<TreeViewItemViewModel>();

		/// <summary>
		/// Relative to the top window, so later move positions taken against the same window can be
		/// compared with it.
		/// </summary>
		private Point initialMousePosition;
		/// <summary>
		/// Non-null means a press on a tree item is pending and a drag may start; cleared on button
		/// up and after DoDragDrop returns.
		/// </summary>
		private object draggedData;
		private Window topWindow;

		private FrameworkElement dragInitItem;
		/// <summary>
		/// Border under the pointer during a drag; null over blank space or when the tree is empty.
		/// </summary>
		private FrameworkElement targetItem;
		/// <summary>
		/// Upper-half flag for targetItem; over blank space it instead records whether the pointer
		/// is above the pressed item.
		/// </summary>
		private bool isInFirstHalf;

		private IDropViewOnScreenService dropViewOnScreenService;
		/// <summary>
		/// Taken once in Initialize and used for every drag afterwards.
		/// </summary>
		private bool hasAccess;

		private InsertionAdorner insertionAdorner;
		private DragAdorner dragAdorner;
		/// <summary>
		/// Grip point inside the dragged content when the drag image was created, subtracted later
		/// so the image keeps that grip under the pointer.
		/// </summary>
		private Point adornerInitialPosition;
		private readonly Stopwatch stopwatch = new Stopwatch();

		public static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register(nameof(SeparatorBrush), typeof(Brush), typeof(TreeViewNavigationControlDragAndDropBehavior));
		public Brush SeparatorBrush
		{
			get => (Brush)GetValue(SeparatorBrushProperty);
			set => SetValue(SeparatorBrushProperty, value);
		}

		/// <summary>
		/// The <see cref="ItemDroppedCommand" /> DependencyProperty's name.
		/// </summary>
		public static readonly DependencyProperty ItemDroppedCommandProperty = DependencyProperty.Register(nameof(ItemDroppedCommand), typeof(ICommand), typeof(TreeViewNavigationControlDragAndDropBehavior));
		/// <summary>
		/// Executed on drop with a three-element List&lt;object&gt;: the sourceItems list, the
		/// target view model (null over blank space) and a nullable bool insertAfter.
		/// </summary>
		public ICommand ItemDroppedCommand
		{
			get => (ICommand)GetValue(ItemDroppedCommandProperty);
			set => SetValue(ItemDroppedCommandProperty, value);
		}

		private TreeViewNavigationControlViewModel viewModel;

		/// <summary>
		/// Preview events are hooked so these handlers run before the tree and its items handle the
		/// input. The permission call is waited on synchronously, and the view model is read only
		/// once, when the behavior is attached.
		/// </summary>
		protected override void Initialize()
		{
			AssociatedObject.AllowDrop = true;
			AssociatedObject.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseMove += PreviewMouseMove;
			AssociatedObject.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;
			AssociatedObject.PreviewDragEnter += PreviewDragEnter;
			AssociatedObject.PreviewDragOver += PreviewDragOver;
			AssociatedObject.PreviewDragLeave += PreviewDragLeave;
			AssociatedObject.PreviewDrop += PreviewDrop;
			viewModel = AssociatedObject.DataContext as TreeViewNavigationControlViewModel;
			dropViewOnScreenService = ServiceLocator.Get<IDropViewOnScreenService>();
			var userPermissionService = ServiceLocator.Get<IUserPermissionService>();
			hasAccess = userPermissionService.CanEditViewsAsync().Result;
		}

		protected override void Uninitialize()
		{
			AssociatedObject.AllowDrop = false;
			AssociatedObject.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseMove -= PreviewMouseMove;
			AssociatedObject.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
			AssociatedObject.PreviewDrop -= PreviewDrop;
			AssociatedObject.PreviewDragEnter -= PreviewDragEnter;
			AssociatedObject.PreviewDragOver -= PreviewDragOver;
			AssociatedObject.PreviewDragLeave -= PreviewDragLeave;
		}

		private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Restoring first means rows disabled during the previous drag accept drops again
			// whatever this press turns out to be.
			RestoreNonAllowDropItems();
			if (e.ClickCount != 1)
			{
				return;
			}

			sourceItems.Clear();
			var visual = e.OriginalSource as Visual;
			if (visual == null)
			{
				return;
			}

			topWindow = Window.GetWindow(AssociatedObject);
			initialMousePosition = e.GetPosition(topWindow);
			// Pressing outside any tree item leaves dragInitItem null and records no drag data.
			dragInitItem = visual.FindParent<TreeViewItem>();
			if (dragInitItem != null)
			{
				draggedData = dragInitItem.DataContext;
			}
		}

		private void RestoreNonAllowDropItems()
		{
			foreach (var item in allowDropIsFalseList)
			{
				item.AllowDrop = true;
			}

			allowDropIsFalseList.Clear();
		}

		/// <summary>
		/// DoDragDrop below does not return until the drag ends, so the cleanup after it runs once
		/// per drag.
		/// </summary>
		private void PreviewMouseMove(object sender, MouseEventArgs e)
		{
			//not dragging
			if (draggedData == null) return;

			var frameHasEditAccess = ((TreeViewItemViewModel)draggedData).ViewFrame.HasEditAccess;
			if (IsMovementBigEnough(initialMousePosition, e.GetPosition(topWindow)))
			{
				var dataObject = new DataObject();
				// Without edit rights the tree format is left out, so the tree refuses the drop,
				// while screen drop data can still travel.
				if (hasAccess & frameHasEditAccess)
					dataObject.SetData(format.Name, draggedData);
				// Prefers drag data prepared by the view model; otherwise builds it from the
				// dragged item, except for groups.
				var viewDropData = viewModel.ViewsDragDropData;
				if (viewDropData != null)
					dataObject.SetData(viewDropData);
				else
				{
					//If it is the group, we should ignore this logic, otherwise, it will change the order of the view.
					if (!(((TreeViewItemViewModel)draggedData).ViewFrame is GroupViewFrame))
					{
						var data = GetViewDropData(draggedData);
						dataObject.SetData(data);
					}
				}

				var dragItem = GetTreeViewItemViewModel(dragInitItem);
				// Example: with A and B selected, dragging B moves A and B; dragging C clears the
				// selection and moves only C.
				if (viewModel.SelectedItems.Contains(dragItem))
				{
					sourceItems.AddRange(viewModel.SelectedItems);
				}
				else
				{
					viewModel.UnSelectAllViews();
					sourceItems.Add(dragItem);
				}

				DragDrop.DoDragDrop(sender as DependencyObject, dataObject, DragDropEffects.Move);
				dropViewOnScreenService.HideDropAreas();
				RemoveDraggedAdorner();
				draggedData = null;
			}
		}

		private void PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			draggedData = null;
		}

		private void PreviewDragEnter(object sender, DragEventArgs e)			
		{
			// Restarted here so the group hover time counts from entering the current element.
			stopwatch.Restart();
			// The target is decided before the insertion line is created, so the line uses the
			// current targetItem and isInFirstHalf.
			DecideDropTarget(e);

			var data = CanDropInViewNavigationPanel(e);
			if (data == null)
			{
				return;
			}

			CreateOrUpdateDraggedAdorner(e);
			CreateInsertionAdorner();
			// The floating image is shown only when exactly one item is dragged.
			if (dragAdorner != null && sourceItems.Count == 1)
				dragAdorner.Visibility = Visibility.Visible;

			// Marking the preview event handled keeps the tree's own drag handling from acting on
			// it again.
			e.Handled = true;
		}

		private void PreviewDragOver(object sender, DragEventArgs e)
		{
			DecideDropTarget(e);

			var data = CanDropInViewNavigationPanel(e);
			if (data == null)
			{
				return;
			}

			// Runs on every DragOver: scroll first, then move the drag image, then reposition the
			// insertion line or highlight.
			AutoScrollOnDrag(e);
			CreateOrUpdateDraggedAdorner(e);
			UpdateInsertionAdornerAndHighLight(e);

			if (dragAdorner != null && sourceItems.Count == 1)
				dragAdorner.Visibility = Visibility.Visible;
			e.Handled = true;
		}

		private void PreviewDragLeave(object sender, DragEventArgs e)
		{
			// Restart the stopwatch so that the hover time over a group is not counted after the drag leaves it.
			stopwatch.Restart();

			// Drags without the tree format were already set to no-drop inside
			// CanDropInViewNavigationPanel, so only tree drags clear the visuals here.
			var data = CanDropInViewNavigationPanel(e);
			if (data == null)
			{
				return;
			}

			RemoveInsertionAdorner();
			UnHighLightTargetItem();

			if (dragAdorner != null)
				dragAdorner.Visibility = Visibility.Hidden;

			e.Handled = true;
		}

		private void PreviewDrop(object sender, DragEventArgs e)
		{
			// Drag visuals are cleared before any early return, so none remain even when no
			// command is bound.
			RemoveDraggedAdorner();
			UnHighLightTargetItem();
			RemoveInsertionAdorner();

			if (ItemDroppedCommand == null)
			{
				return;
			}
			//drop in blank area
			var targetViewModel = GetTreeViewItemViewModel(targetItem);
			if (sourceItems.Count > 0)
			{
				//drag and drop move in the same area
				if (sourceItems.Count == 1 && sourceItems[0].Equals(targetViewModel))
				{
					e.Handled = true;
					return;
				}

				//1. drop in blank area InsertAfter = null.
				//2. from drag init and drop in the same area*, choose the only posible 
				//4. drop last position is the group InsertAfter = null or before the group first item
				//5. drop tip is first letter as group first item InsertAfter = null.
				//3. drop as child of group  InsertAfter = null or before group last child
				//because of (1 and 4), if not put first not blank check we cannot remove the view to the last.
				bool? insertAfter = null;
				if (targetViewModel == null)
				{
					// Over blank space, isInFirstHalf was set from the pointer's position relative
					// to the pressed item.
					insertAfter = isInFirstHalf;
				}
				else if(targetViewModel.ViewFrame is GroupViewFrame)
				{
					// Example for a row 20 high: Y below 5 is Top and passes true, Y above 15 is
					// Bottom and passes false, and the middle leaves insertAfter null.
					var dragOverFolderPosition = GetFolderPosition(targetItem, e.GetPosition(targetItem));
					//when drop mouse is in folder top area 
					if (dragOverFolderPosition == DragOverFolderPosition.Top)
					{
						insertAfter = true;
					}
					//when drop mouse is in folder bottom area 
					else if (dragOverFolderPosition == DragOverFolderPosition.Bottom)
					{
						insertAfter = false;
					}
				}
				else
				{
					insertAfter = isInFirstHalf;
				}
				// The live sourceItems list is passed, not a copy; it is cleared at the next
				// press.
				ItemDroppedCommand.Execute(new List<object> { sourceItems, targetViewModel, insertAfter });
			}

			e.Handled = true;
		}

		/// <summary>
		/// Called both on drop and after DoDragDrop returns; the null check makes the second call
		/// do nothing.
		/// </summary>
		private void RemoveDraggedAdorner()
		{
			if (dragAdorner != null)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
				adornerLayer.Remove(dragAdorner);
				dragAdorner = null;
			}
		}

		private object GetViewNavigationPanelDraggedData(DragEventArgs e)
		{
			return e.Data.GetData(format.Name);
		}

		/// <summary>
		/// Only items exposing IViewFrameIconViewModel yield screen drop data, built from their
		/// LayoutItem.
		/// </summary>
		private static ViewDropData GetViewDropData(object draggedDataObject)
		{
			var viewFrameItemViewModel = draggedDataObject as IViewFrameIconViewModel;
			if (viewFrameItemViewModel != null)
			{
				return new ViewDropData(viewFrameItemViewModel.LayoutItem);
			}

			return null;
		}

		private void DecideDropTarget(DragEventArgs e)
		{
			// Screen drop areas are shown for any drag carrying ViewDropData, even when the tree
			// itself refuses the drop.
			ShowScreenDropTarget(e);
			ShowViewNavigationPanelDropTarget(e);
		}

		private void ShowViewNavigationPanelDropTarget(DragEventArgs e)
		{
			var data = CanDropInViewNavigationPanel(e);
			if (data == null)
			{
				return;
			}

			var length = AssociatedObject.Items.Count;
			if (length > 0)
			{
				// Verify that this is a valid drop and then store the drop target
				targetItem = e.OriginalSource as Border ?? (e.OriginalSource as FrameworkElement).FindParent<Border>();
				var targetItemParent = targetItem.FindParent<TreeViewItem>();

				if (targetItemParent != null)
				{
					var targetItemPosition = e.GetPosition(targetItem);
					// Example: a Border 24 high with the pointer at Y=10 sets isInFirstHalf true.
					isInFirstHalf = IsInFirstHalf(targetItem, targetItemPosition);
				}
				else
				{
					// A Border outside any tree item means blank space; positive Y relative to the
					// pressed item means the pointer is below it.
					if (e.GetPosition(dragInitItem).Y > 0)
					{
						isInFirstHalf = false;
						targetItem = null;
					}
					else
					{
						targetItem = null;
						isInFirstHalf = true;
					}
				}
			}
			else
			{
				targetItem = null;
			}
		}

		private void CreateInsertionAdorner()
		{
			// With no target row, no insertion line is created for this entry.
			if (targetItem != null)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer(targetItem);
				insertionAdorner = new InsertionAdorner(true, isInFirstHalf, targetItem, SeparatorBrush);
				adornerLayer.Add(insertionAdorner); // Add the adorner to the adorner layer.
			}
		}

		private void UpdateInsertionAdornerAndHighLight(DragEventArgs e)
		{
			if (targetItem == null)
			{
				return;
			}

			// Targets inside a dragged item's own subtree, or a dragged group itself, get
			// AllowDrop off, no highlight and a hidden line. A group target expands after the
			// hover delay and shows the line above or below it, or a highlight in the middle. Any
			// other target moves the line to the hovered half.
			var targetItemParent = GetTreeViewItem(targetItem);
			var targetViewModel = GetTreeViewItemViewModel(targetItem);
			if (IsSourceParentTo(targetItem))
			{
				SetAllowDropToFalse(targetItemParent);

				if (targetViewModel != null)
				{
					targetViewModel.IsHighLighted = false;
				}

				if (insertionAdorner != null)
				{
					insertionAdorner.Visibility = Visibility.Hidden;
					insertionAdorner.InvalidateVisual();
				}
			}
			else
			{

				if (targetViewModel?.ViewFrame is GroupViewFrame)
				{
					var second = stopwatch.Elapsed;
					if (second >= TimeSpan.FromSeconds(HoverOverFolderTolerance))
					{
						// Once the delay has passed, this is set again on every DragOver while the
						// group is hovered.
						targetViewModel.IsExpanded = true;
					}
					var targetItemPosition = e.GetPosition(targetItem);
					var position = GetFolderPosition(targetItem, targetItemPosition);

					switch (position)
					{
						case DragOverFolderPosition.Top:// Top
							if (insertionAdorner != null)
							{
								insertionAdorner.IsInFirstHalf = true;
								insertionAdorner.Visibility = Visibility.Visible;
								insertionAdorner.InvalidateVisual();
							}

							targetViewModel.IsHighLighted = false;
							break;

						case DragOverFolderPosition.Bottom:// Bottom
							if (insertionAdorner != null)
							{
								insertionAdorner.IsInFirstHalf = false;
								insertionAdorner.Visibility = Visibility.Visible;
								insertionAdorner.InvalidateVisual();
							}

							targetViewModel.IsHighLighted = false;
							break;

						case DragOverFolderPosition.Middle:// Middle
							if (insertionAdorner != null)
							{
								insertionAdorner.Visibility = Visibility.Hidden;
								insertionAdorner.InvalidateVisual();
							}

							targetViewModel.IsHighLighted = true;
							break;
					}
				}
				else
				{
					if (insertionAdorner != null)
					{
						insertionAdorner.IsInFirstHalf = isInFirstHalf;
						insertionAdorner.InvalidateVisual();
					}
				}
			}
		}

		private static TreeViewItem GetTreeViewItem(FrameworkElement element)
		{
			// Returns the element itself when it is a TreeViewItem, otherwise its nearest
			// TreeViewItem ancestor.
			return element == null
				? null
				: element as TreeViewItem ?? element.FindParent<TreeViewItem>();
		}

		private static TreeViewItemViewModel GetTreeViewItemViewModel(FrameworkElement element)
		{
			if (element == null)
			{
				return null;
			}

			var treeViewItem = GetTreeViewItem(element);
			return treeViewItem?.DataContext as TreeViewItemViewModel;
		}

		private static DragOverFolderPosition GetFolderPosition(FrameworkElement element, Point position)
		{
			// The TreeViewItem is divided into 3 section vertically. If the mouse is hovering on the first section it will be at the top of the folder.
			// If the mouse is hovering on the second section it will be in the the middle of the folder.
			// If the mouse is hovering on the thrid section it will be at the bottom of the folder.
			const double HoverTolerance = 0.25;

			// Above HoverTolerance
			if (position.Y < element.ActualHeight * HoverTolerance)
			{
				return DragOverFolderPosition.Top;
			}
			//Below 1-HoverTolerance
			if (position.Y > element.ActualHeight * (1 - HoverTolerance))
			{
				return DragOverFolderPosition.Bottom;
			}
			return DragOverFolderPosition.Middle;
		}

		private void SetAllowDropToFalse(TreeViewItem item)
		{
			item.AllowDrop = false;
			// Recorded so RestoreNonAllowDropItems can re-enable the item at the next press.
			allowDropIsFalseList.Add(item);
		}

		private void RemoveInsertionAdorner()
		{
			// Removal needs a current target to find the adorner layer; without one, the field
			// keeps its adorner.
			if (insertionAdorner != null && targetItem != null)
			{
				//When the treeview has only one item and drop the item below the adorner will displayed
				var adornerLayer = AdornerLayer.GetAdornerLayer(targetItem);
				if (adornerLayer != null)
				{
					adornerLayer.Remove(insertionAdorner);
					insertionAdorner = null;
				}
			}
		}

		/// <summary>
		/// Returns the tree-format payload or null. On null it sets the effect to None and marks
		/// the event handled, which refuses the drop over the tree.
		/// </summary>
		private object CanDropInViewNavigationPanel(DragEventArgs dragEventArgs)
		{
			var dataObject = GetViewNavigationPanelDraggedData(dragEventArgs);
			if (dataObject == null)
			{
				dragEventArgs.Effects = DragDropEffects.None;
				dragEventArgs.Handled = true;
				return null;
			}

			return dataObject;
		}

		/// <summary>
		/// True when any source item's IsDescendent returns true for the target, or when the target
		/// is a group that is itself being dragged.
		/// </summary>
		private bool IsSourceParentTo(FrameworkElement item)
		{
			var currentTargetViewModel = GetTreeViewItemViewModel(item);
			return sourceItems.Count > 0
				&& currentTargetViewModel != null
				&& sourceItems.Any(sourceItem => sourceItem.IsDescendent(currentTargetViewModel) || (currentTargetViewModel.ViewFrame is GroupViewFrame && sourceItem.Equals(currentTargetViewModel)));
		}

		private void UnHighLightTargetItem()
		{
			var item = GetTreeViewItemViewModel(targetItem);
			if (item != null)
			{
				item.IsHighLighted = false;
			}
		}

		private void ShowScreenDropTarget(DragEventArgs e)
		{
			var data = e.Data.GetData(typeof(ViewDropData));
			if (data == null)
			{
				return;
			}

			// The view data is wrapped in a fresh DataObject on every enter and over before it is
			// passed to the screen drop service.
			var dataObject = new DataObject(data);
			dropViewOnScreenService.ShowDropAreas(dataObject);
		}

		private static bool IsInFirstHalf(FrameworkElement listItem, Point mousePoint)
		{
			// Example: for a row 24 high, Y=11.9 gives true and Y=12 gives false.
			return mousePoint.Y < listItem.ActualHeight / 2;
		}

		private static bool IsMovementBigEnough(Point initialMousePoint, Point mousePoint)
		{
			// Example: with minimums of 4, moving 3 right and 5 down starts a drag, because either
			// axis is enough.
			var horizontal = SystemParameters.MinimumHorizontalDragDistance;
			var vertical = SystemParameters.MinimumVerticalDragDistance;
			// A drag starts once either telvonex reaches the system minimum drag distance.
			return Math.Abs(mousePoint.X - initialMousePoint.X) >= horizontal || Math.Abs(mousePoint.Y - initialMousePoint.Y) >= vertical;
		}

		/// <summary>
		/// Scrolls a fixed step on each DragOver while the pointer is near an edge, so the scroll
		/// speed follows how often DragOver fires; each axis is checked on its own.
		/// </summary>
		private void AutoScrollOnDrag(DragEventArgs e)
		{
			var scrollViewer = AssociatedObject.FindVisualChild<ScrollViewer>();
			if (scrollViewer == null)
			{
				return;
			}

			// Vertical Scrolling Logic
			var verticalPositionInTreeView = e.GetPosition(AssociatedObject).Y;

			if (verticalPositionInTreeView < VerticalAutoScrollTolerance)
			{
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - VerticalAutoScrollOffset);
			}
			else if (verticalPositionInTreeView > AssociatedObject.ActualHeight - VerticalAutoScrollTolerance)
			{
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + VerticalAutoScrollOffset);
			}

			// Horizontal Scrolling Logic
			var horizontalPositionInTreeView = e.GetPosition(AssociatedObject).X;

			if (horizontalPositionInTreeView < HorizontalAutoScrollTolerance)
			{
				scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - HorizontalAutoScrollOffset);
			}
			else if (horizontalPositionInTreeView > AssociatedObject.ActualWidth - HorizontalAutoScrollTolerance)
			{
				scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + HorizontalAutoScrollOffset);
			}
		}

		private void CreateOrUpdateDraggedAdorner(DragEventArgs e)
		{
			// Built once per drag from a VisualBrush of the pressed item's content. Example: text
			// 80 wide, image 16 and grid 20 high gives 80+20 by 20, i.e. 100×20.
			if (dragAdorner == null)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);

				var contentPresenter = dragInitItem.FindChild<ContentPresenter>(null);
				var textBlock = contentPresenter.FindChild<TextBlock>(null);
				var image = contentPresenter.FindChild<Image>(null);
				var grid = contentPresenter.FindChild<Grid>(null);

				var brush = new VisualBrush(contentPresenter) { Opacity = DragAdornerOpacity };
				dragAdorner = new DragAdorner(AssociatedObject, new Size(textBlock.ActualWidth + Math.Max(image.ActualHeight, grid.ActualHeight), Math.Max(image.ActualHeight, grid.ActualHeight)), brush);
				adornerLayer.Add(dragAdorner);

				adornerInitialPosition = e.GetPosition(contentPresenter);
			}

			// On every call, the image is moved so that the grip point follows the pointer within
			// the tree.
			dragAdorner.SetOffsets(
				e.GetPosition(AssociatedObject).X - adornerInitialPosition.X,
				e.GetPosition(AssociatedObject).Y - adornerInitialPosition.Y);
		}
	}
}
