/*
 * Moves and swaps tiles of the navigated grid with the mouse. A press in a tile's inner area
 * records it as source, stores the grab offset and captures the mouse. Moves then snap the
 * pointer, less that offset, to grid cells. On release, the layout cells of source and a marked
 * target are exchanged, and leaving the element cancels the drag. The fields source, target and
 * offset carry state between the handlers in the order press, move, release.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.Map;
using Client.Views.Tab;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Client.Views.Add.Grid.Private.Behaviors
{
    /// <summary>
    /// Drags a tile within the grid. It moves to the cell under the pointer when that area is free.
    /// Otherwise the tile there is marked and swapped on release, or the move is kept along one
    /// telvonex only.
    /// </summary>
    internal class MoveBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty NavigatedViewProperty = DependencyProperty.Register(nameof(NavigatedView), typeof(ViewBase), typeof(MoveBehavior));
        private static readonly DependencyProperty SelectedTemplateProperty = DependencyProperty.Register(nameof(SelectedTemplate), typeof(GridConfigurationViewModel), typeof(MoveBehavior));
        private static readonly DependencyProperty DragOverModelProperty = DependencyProperty.Register(nameof(DragOverModel), typeof(DragOverModel), typeof(MoveBehavior));
        /// <summary>
        /// Tile being dragged; set only by a press in a tile's inner area.
        /// </summary>
        private ViewBase source;
        /// <summary>
        /// Tile under the pointer marked for a swap on release; cleared whenever a move is applied
        /// or nothing changes.
        /// </summary>
        private ViewBase target;
        /// <summary>
        /// Pointer position inside the source element at press time, so the tile keeps its grab
        /// point while moving.
        /// </summary>
        private Point offset;

        public ViewBase NavigatedView
        {
            get => (ViewBase)GetValue(NavigatedViewProperty);
            set => SetValue(NavigatedViewProperty, value);
        }

        public GridConfigurationViewModel SelectedTemplate
        {
            get => (GridConfigurationViewModel)GetValue(SelectedTemplateProperty);
            set => SetValue(SelectedTemplateProperty, value);
        }

        public DragOverModel DragOverModel
        {
            get => (DragOverModel)GetValue(DragOverModelProperty);
            set => SetValue(DragOverModelProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseLeave += OnMouseLeave;
            AssociatedObject.MouseMove += OnMouseMove;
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

        /// <summary>
        /// Exchanges column, row, width and height between target and source. A 2×1 source at (0,0)
        /// and a 1×1 target at (4,2) become a 1×1 source at (4,2) and a 2×1 target at (0,0).
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AssociatedObject.ReleaseMouseCapture();
            DragOverModel.Visibility = Visibility.Hidden;
            if (target?.LayoutItem is GridLayoutItem gridTargetLayoutItem && source?.LayoutItem is GridLayoutItem gridSourceLayoutItem)
            {
                var column = gridTargetLayoutItem.Column;
                var row = gridTargetLayoutItem.Row;
                var height = gridTargetLayoutItem.Height;
                var width = gridTargetLayoutItem.Width;
                gridTargetLayoutItem.Column = gridSourceLayoutItem.Column;
                gridTargetLayoutItem.Row = gridSourceLayoutItem.Row;
                gridTargetLayoutItem.Height = gridSourceLayoutItem.Height;
                gridTargetLayoutItem.Width = gridSourceLayoutItem.Width;
                gridSourceLayoutItem.Column = column;
                gridSourceLayoutItem.Row = row;
                gridSourceLayoutItem.Height = height;
                gridSourceLayoutItem.Width = width;
                // The fields are cleared below before the dispatched refresh runs, so it captures
                // locals.
                var localSource = source;
                var localTarget = target;
                // The refresh is deferred to Render priority so it runs after the layout values
                // above are set.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    localSource?.RefreshPositionAndSize();
                    localTarget?.RefreshPositionAndSize();
                }), DispatcherPriority.Render);
            }
            target = null;
            source = null;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var d = GetDataContext(e.OriginalSource as DependencyObject);
            // Expanded tiles, map items and default grids cannot be moved; GetDataContext resolves
            // the tile directly under NavigatedView.
            if (d?.View?.Element is not FrameworkElement element || !element.IsLoaded || d.IsExpanded || d is MapItemViewBase || GridHelper.IsDefaultGrid(d))
            {
                return;
            }
            target = null;
            offset = e.GetPosition(element);
            // A press near an edge or on the resize corner leaves source null, so later moves only
            // update the hover cursor.
            source = TrySetCursor(offset, element) ? d : null;
            if (source != null)
            {
                AssociatedObject.CaptureMouse();
            }
        }

        /// <summary>
        /// Cancels a drag without applying any swap.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            target = null;
            source = null;
            AssociatedObject.ReleaseMouseCapture();
            DragOverModel.Visibility = Visibility.Hidden;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // With no drag in progress, only the hover cursor is updated and any swap highlight is
            // cleared.
            if (source == null)
            {
                var d = GetDataContext(e.OriginalSource as DependencyObject);
                var el = GetElement(d);
                if (el == null || d is MapItemViewBase || GridHelper.IsDefaultGrid(d))
                {
                    // A null cursor falls back to the inherited cursor.
                    AssociatedObject.Cursor = null;
                    return;
                }
                var p = e.GetPosition(el);
                TrySetCursor(p, el);
                DragOverModel.Visibility = Visibility.Hidden;
                target = null;
            }
            else
            {
                if (source.LayoutItem is GridLayoutItem item && !source.IsExpanded)
                {
                    if (NavigatedView is GridViewModel view)
                    {
                        if (NavigatedView.View.Element is FrameworkElement frameworkElement)
                        {
                            // Size of one grid cell in the navigated view's element.
                            var size = new Size(frameworkElement.ActualWidth / view.ViewFrame.ColumnCount, frameworkElement.ActualHeight / view.ViewFrame.RowCount);
                            var p = e.GetPosition(frameworkElement);
                            // With 1200 px across 12 columns, a cell is 100 px wide; a pointer at
                            // 430 with offset 20 gives round(410/100) = column 4.
                            var c = (int)Math.Round((p.X - offset.X) / size.Width);
                            // The row is clamped to 0..RowCount − Height, and the column below to
                            // 0..ColumnCount − Width. A 3-wide tile in 12 columns can start at
                            // column 9 at most.
                            var r = Math.Max(Math.Min((int)Math.Round((p.Y - offset.Y) / size.Height), view.ViewFrame.RowCount - item.Height), 0);
                            var col = Math.Max(Math.Min(c, view.ViewFrame.ColumnCount - item.Width), 0);
                            if (r == item.Row && col == item.Column)
                            {
                                // Nothing has changed
                                target = null;
                                DragOverModel.Visibility = Visibility.Hidden;
                                return;
                            }
                            // Move attempt
                            if (!GridHelper.IsValid(view.Children, SelectedTemplate, source, col, r, item.Width, item.Height))
                            {
                                // Swap attempt
                                var targetColumn = (int)Math.Floor(p.X / size.Width);
                                var targetRow = (int)Math.Floor(p.Y / size.Height);
                                var t = GridHelper.GetChild(view.Children, source, targetColumn, targetRow);
                                // When a tile covers that cell, it becomes the swap target and the
                                // highlight overlays it. The source does not move until release.
                                if (t?.View?.Element is FrameworkElement element)
                                {
                                    // Set drag area
                                    target = t;
                                    var point = element.PointToScreen(new Point());
                                    p = frameworkElement.PointFromScreen(point);
                                    DragOverModel.Left = p.X;
                                    DragOverModel.Top = p.Y;
                                    DragOverModel.Height = element.ActualHeight;
                                    DragOverModel.Width = element.ActualWidth;
                                    DragOverModel.Visibility = Visibility.Visible;
                                    return;
                                }
                                // Partially moved attempt
                                if (GridHelper.IsValid(view.Children, SelectedTemplate, source, col, item.Row, item.Width, item.Height))
                                {
                                    item.Column = col;
                                }
                                else if (GridHelper.IsValid(view.Children, SelectedTemplate, source, item.Column, r, item.Width, item.Height))
                                {
                                    item.Row = r;
                                }
                            }
                            else
                            {
                                // Move succeed.
                                item.Row = r;
                                item.Column = col;
                            }

                            // Every applied move clears any earlier swap target.
                            target = null;
                            DragOverModel.Visibility = Visibility.Hidden;
                            // Status view models are repaired on the grid after each position
                            // change.
                            GridHelper.RepairStatusViewModels(view, SelectedTemplate);
                            var localSource = source;
                            // The refresh is deferred to Render priority and uses a local, because
                            // source may be cleared before it runs.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                localSource?.RefreshPositionAndSize();
                            }), DispatcherPriority.Render);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the hand cursor and returns true only when the point lies at least ResizeMoveMargin
        /// inside every edge and outside the ResizeIconSize square at the bottom-right corner. With
        /// a margin of 5 on a 200×100 tile, X must lie in 5..195 and Y in 5..95.
        /// </summary>
        private bool TrySetCursor(Point pos, FrameworkElement element)
        {
            var t = GridHelper.ResizeMoveMargin;
            if (pos.X < t || pos.Y < t || pos.X > element.ActualWidth - t || pos.Y > element.ActualHeight - t || (pos.Y >= element.ActualHeight - GridHelper.ResizeIconSize && pos.X >= element.ActualWidth - GridHelper.ResizeIconSize))
            {
                return false;
            }
            AssociatedObject.Cursor = Cursors.Hand;
            return true;
        }

        private ViewBase GetDataContext(DependencyObject o)
        {
            var d = DataBindingHelper.FindDataContextParent<ViewBase>(o);
            return GetParent(d);
        }

        /// <summary>
        /// Climbs recursively to the view whose parent is NavigatedView, or to a root. A null view
        /// gives null.
        /// </summary>
        private ViewBase GetParent(ViewBase view)
        {
            if (view?.Parent == null || view.Parent == NavigatedView)
            {
                return view;
            }
            return GetParent(view.Parent);
        }

        /// <summary>
        /// Returns null for a missing or unloaded element, since positions cannot be taken from it.
        /// </summary>
        private static FrameworkElement GetElement(ViewBase model)
        {
            if (model?.View?.Element is not FrameworkElement element || !element.IsLoaded)
            {
                return null;
            }
            return element;
        }
    }
}
