/*
 * Lets the user resize a view on a grid by dragging its edges or corners, in whole cells. While no
 * drag is active, mouse moves over a view set the resize cursor and remember the grip direction. A
 * left press on such an edge makes the outermost view under NavigatedView the target and captures
 * the mouse. Later moves compare the pointer with the target's pixel size and change its row,
 * column, width or height by at most one cell per axis per move, only when GridHelper.IsValid
 * accepts the new placement; after a change they repair the status views and push the size to
 * RequestedSize. Releasing the button or leaving the element ends the drag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Add.Grid;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.Map;

namespace Client.Views.Add.Grid.Private.Behaviors
{
    internal class ResizeBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The grid view that hosts the resizable views; GetParent stops climbing at its direct
        /// children, and a drag only acts when this is a GridViewModel.
        /// </summary>
        private static readonly DependencyProperty NavigatedViewProperty = DependencyProperty.Register(
            nameof(NavigatedView),
            typeof(ViewBase),
            typeof(ResizeBehavior));

        /// <summary>
        /// Binds two-way by default; after each successful resize it receives the item's Width and
        /// Height in grid cells, not pixels.
        /// </summary>
        private static readonly DependencyProperty RequestedSizeProperty = DependencyProperty.Register(
            nameof(RequestedSize),
            typeof(Size),
            typeof(ResizeBehavior),
            new FrameworkPropertyMetadata
                {
                BindsTwoWayByDefault = true
                });

        private static readonly DependencyProperty SelectedTemplateProperty = DependencyProperty.Register(
            nameof(SelectedTemplate),
            typeof(GridConfigurationViewModel),
            typeof(ResizeBehavior));

        /// <summary>
        /// Non-null only during a drag, from a press on a resize edge until the button is released
        /// or the mouse leaves.
        /// </summary>
        private ViewBase target;
        /// <summary>
        /// Set by TrySetCursor from the pointer position and read during the drag to decide which
        /// edges move.
        /// </summary>
        private ResizeGripDirection direction;

        public ViewBase NavigatedView
        {
            get => (ViewBase)GetValue(NavigatedViewProperty);
            set => SetValue(NavigatedViewProperty, value);
        }

        public Size RequestedSize
        {
            get => (Size)GetValue(RequestedSizeProperty);
            set => SetValue(RequestedSizeProperty, value);
        }

        public GridConfigurationViewModel SelectedTemplate
        {
            get => (GridConfigurationViewModel)GetValue(SelectedTemplateProperty);
            set => SetValue(SelectedTemplateProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.MouseLeave += OnMouseLeave;
            AssociatedObject.MouseMove += OnMouseMove;
            // The preview events let the behavior see presses and releases before child elements
            // can handle them.
            AssociatedObject.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.MouseLeave -= OnMouseLeave;
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends any drag, clears the override cursor and releases capture,
            // even when no drag was active.
            target = null;
			Mouse.OverrideCursor = null;
			AssociatedObject.ReleaseMouseCapture();
        }

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is not DependencyObject source)
            {
                return;
            }

			var modelToResize = GetDataContext(source);
			var element = modelToResize?.View?.Element;
			// Expanded views, map items, default grids and views whose element is not loaded
			// cannot be resized.
			if (element is null || !element.IsLoaded || modelToResize.IsExpanded ||
                modelToResize is MapItemViewBase ||
                GridHelper.IsDefaultGrid(modelToResize))
            {
                return;
            }

            var pos = e.GetPosition(element);
            // A drag starts only when the press lands on an edge, a corner or the resize icon;
            // capturing the mouse keeps move events arriving while the pointer leaves the element.
            target = TrySetCursor(pos, element) ? modelToResize : null;
            if (target is not null)
            {
                AssociatedObject.CaptureMouse();
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the associated element cancels the drag in the same way a button release
            // does.
            target = null;
            Mouse.OverrideCursor = null;
            AssociatedObject.ReleaseMouseCapture();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is not DependencyObject source)
            {
                return;
            }

            // Without a drag, moves only update the cursor and the direction for the view under
            // the pointer.
            if (target is null)
            {
                var modelToResize = GetDataContext(source);
                var element = GetElement(modelToResize);
                if (element is null || modelToResize is MapItemViewBase || 
                    GridHelper.IsDefaultGrid(modelToResize) || modelToResize.IsExpanded)
                {
                    Mouse.OverrideCursor = null;
                    return;
                }

                var pos = e.GetPosition(element);
                TrySetCursor(pos, element);
            }
            else
            {
                if (target.IsExpanded)
                {
                    return;
                }

                if (target.LayoutItem is not GridLayoutItem item)
                {
                    return;
                }

                if (NavigatedView is not GridViewModel grid)
                {
                    return;
                }

                if (NavigatedView.View.Element is not FrameworkElement gridFrame)
                {
                    return;
                }

				// Converts cells to pixels from the grid frame size; for example, an 800x600 frame
				// with 3 rows and 4 columns gives rowHeight 200, columnWidth 200, both thresholds
				// 100, and, for an item two rows high, a height of 400.
				var rows = grid.ViewFrame.RowCount;
				var columns = grid.ViewFrame.ColumnCount;

				// The pointer position is relative to the target's own element, so 0 marks its top
				// or left edge.
				Point pos = e.GetPosition(target?.View?.Element);

				double rowHeight = gridFrame.ActualHeight / rows;
				double columnWidth = gridFrame.ActualWidth / columns;

				double rowThreshold = rowHeight * 0.5;
				double columnThreshold = columnWidth * 0.5;

				double width = columnWidth * item.Width;
				double height = rowHeight * item.Height;

                // The non-short-circuit | runs both resizes, so a corner drag can change a row and
                // a column in one move; either success is enough to continue.
                if (!(TryResizeRow(grid, target, pos, height, rowThreshold, rows, direction) |
                        TryResizeColumn(grid, target, pos, width, columnThreshold, columns, direction)))
                {
                    return;
                }
                
                // Status views are repaired and the new cell size is pushed to RequestedSize only
                // after a change.
                GridHelper.RepairStatusViewModels(grid, SelectedTemplate);
                RequestedSize = new Size(item.Width, item.Height);
            }
        }

		private bool TryResizeRow(GridViewModel grid, ViewBase target, Point pos, double height, double rowThreshold, int rows, ResizeGripDirection direction)
        {
            int? newRow = null;
            int? newHeight = null;

            var item = (GridLayoutItem)target.LayoutItem;
            // Top grips move the top edge. With the item 2 rows high at row 1 of 3, a pointer half
            // a row above the top gives row 0 and height 3. A pointer half a row below the top,
            // when the height exceeds 1, gives height 1 and row 2.
            switch (direction)
            {
                case ResizeGripDirection.TopRight:
                case ResizeGripDirection.Top:
                case ResizeGripDirection.TopLeft:
                    if (pos.Y <= -rowThreshold)
                    {
                        newRow = Math.Max(item.Row - 1, 0);
						newHeight = Math.Min(item.Height + 1, rows - newRow.Value);
					}
                    else if (pos.Y >= rowThreshold && item.Height > 1)
                    {
                        newHeight = Math.Max(item.Height - 1, 1);
						newRow = Math.Min(item.Row + 1, rows - newHeight.Value);
					}

					break;
                case ResizeGripDirection.BottomRight:
                case ResizeGripDirection.Bottom:
                // Bottom grips keep the row and move the bottom edge: with height 400 and
                // threshold 100, y at 500 or more adds a row, up to rows minus Row, and y at 300
                // or less removes one, never going below 1.
                case ResizeGripDirection.BottomLeft:
                    if (pos.Y >= height + rowThreshold)
                    {
                        newHeight = Math.Min(item.Height + 1, rows - item.Row);
                    }
                    else if (pos.Y <= height - rowThreshold)
                    {
                        newHeight = Math.Max(item.Height - 1, 1);
                    }

					break;
                default: return false;
            }

            // The pointer is within half a cell of the edge on either side, so nothing changes.
            if (!newRow.HasValue && !newHeight.HasValue)
            {
                return false;
            }

            var row = newRow ?? item.Row;
            var h = newHeight ?? item.Height;
            // The candidate placement is checked against the other children first, and the item is
            // changed only when it passes.
            if (!GridHelper.IsValid(grid.Children, SelectedTemplate, target, item.Column, row, item.Width, h))
            {
                return false;
            }

			item.Height = h;
			item.Row = row;
            return true;
		}
        
		private bool TryResizeColumn(GridViewModel grid, ViewBase target, Point pos, double width, double columnThreshold, int columns, ResizeGripDirection direction)
        {
            int? newColumn = null;
            int? newWidth = null;

            var item = (GridLayoutItem)target.LayoutItem; 
            // Same rules as TryResizeRow along the horizontal axis: left grips move Column and
            // Width together, while right grips change Width only, clamped so the item ends within
            // the grid's columns.
            switch (direction)
            {
                case ResizeGripDirection.TopLeft:
                case ResizeGripDirection.Left:
				case ResizeGripDirection.BottomLeft:
					if (pos.X <= -columnThreshold)
					{
						newColumn = Math.Max(item.Column - 1, 0);
						newWidth = Math.Min(item.Width + 1, columns - newColumn.Value);
					}
					else if (pos.X >= columnThreshold && item.Width > 1)
					{
						newWidth = Math.Max(item.Width - 1, 1);
						newColumn = Math.Min(item.Column + 1, columns - newWidth.Value);
					}

					break;
				case ResizeGripDirection.TopRight:
				case ResizeGripDirection.BottomRight:
				case ResizeGripDirection.Right:
					if (pos.X >= width + columnThreshold)
					{
						newWidth = Math.Min(item.Width + 1, columns - item.Column);
					}
					else if (pos.X <= width - columnThreshold)
					{
						newWidth = Math.Max(item.Width - 1, 1);
					}

                    break;
				default: return false;
			}

			if (!newColumn.HasValue && !newWidth.HasValue)
			{
				return false;
			}

			var column = newColumn ?? item.Column;
			var w = newWidth ?? item.Width;
			if (!GridHelper.IsValid(grid.Children, SelectedTemplate, target, column, item.Row, w, item.Height))
			{
				return false;
			}

            item.Width = w;
			item.Column = column;
			return true;
		}

		/// <summary>
		/// Checks corners before edges, so a point within the margin of two sides picks the
		/// diagonal grip; the interior clears the cursor and returns false, leaving direction
		/// unchanged.
		/// </summary>
		private bool TrySetCursor(Point pos, FrameworkElement element)
        {
            var margin = GridHelper.ResizeMoveMargin;
            Cursor cursor;
            if (pos.X < margin && pos.Y < margin)
            {
                cursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.TopLeft;
            }
            else if (pos.X >= element.ActualWidth - margin && pos.Y < margin)
            {
                cursor = Cursors.SizeNESW;
                direction = ResizeGripDirection.TopRight;
            }
            else if (pos.X < margin && pos.Y >= element.ActualHeight - margin)
            {
                cursor = Cursors.SizeNESW;
                direction = ResizeGripDirection.BottomLeft;
            }
            else if (pos.X >= element.ActualWidth - margin && pos.Y >= element.ActualHeight - margin)
            {
                cursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.BottomRight;
            }
            else if (pos.X <= margin)
            {
                cursor = Cursors.SizeWE;
				direction = ResizeGripDirection.Left;
			}
            else if (pos.X >= element.ActualWidth - margin)
            {
                cursor = Cursors.SizeWE;
				direction = ResizeGripDirection.Right;
			}
            else if (pos.Y <= margin)
            {
                cursor = Cursors.SizeNS;
                direction = ResizeGripDirection.Top;
			}
            else if (pos.Y >= element.ActualHeight - margin)
            {
                cursor = Cursors.SizeNS;
                direction = ResizeGripDirection.Bottom;
			}
            else if (pos.Y >= element.ActualHeight - GridHelper.ResizeIconSize &&
                     pos.X >= element.ActualWidth - GridHelper.ResizeIconSize)
            {
                cursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.BottomRight;
			}
            else
            {
                cursor = null;
            }

            Mouse.OverrideCursor = cursor;
            return cursor is not null;
        }

        private ViewBase GetDataContext(DependencyObject source)
        {
            // Takes the nearest ViewBase data context of the hit element, then climbs to the
            // outermost view under NavigatedView.
            var context = DataBindingHelper.FindDataContextParent<ViewBase>(source);
            return GetParent(context);
        }

        private ViewBase GetParent(ViewBase view)
        {
            // Stops at a view with no parent or whose parent is NavigatedView; with C inside B
            // inside A, and A's parent being NavigatedView, a hit in C returns A.
            if (view?.Parent is null || view.Parent == NavigatedView)
            {
                return view;
            }

            return GetParent(view.Parent);
        }

        private static FrameworkElement GetElement(ViewBase model)
        {
            // An unloaded element is treated as absent, so hovering over it shows no resize
            // cursor.
            if (model?.View?.Element is not FrameworkElement element || !element.IsLoaded)
            {
                return null;
            }

            return element;
        }
    }
}
