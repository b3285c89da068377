/*
 * Reorders the items of a horizontally laid out ItemsControl by drag and drop, and also carries
 * each dragged view as ViewDropData so screen drop areas can take it. A press records the item's
 * container and data context, and a move past the system drag distance runs DoDragDrop. The
 * preview drag handlers then compute an insertion index while showing a faded ghost of the item
 * and a separator on the target's edge. Panel reordering data is added only outside full-screen
 * mode, for users who may edit views. On drop the item is moved inside the ItemsSource list and
 * ItemDroppedCommand is notified.
 */
namespace Client.Application.ViewNavigation.Private {
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    #region Using directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Telvonex.UI.Mvvm;
    using Client.Configuration.Server.UserPermission;
    using Client.Tabs.FullScreen;
    using Client.LiveView.Views.UI;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using Prism = Telvonex.ClientCommunication.Prism;
    #endregion

    /// <summary>
    /// Attached through BehaviorBase; the drag state lives in instance fields that the event
    /// handlers share, and it is cleared when DoDragDrop returns.
    /// </summary>
    public class ViewNavigationControlDragAndDropBehavior : BehaviorBase<ItemsControl> {
        #region Constants
        /// <summary>
        /// Opacity of the brush painted from the dragged item, making the ghost half transparent.
        /// </summary>
        private const double DragAdornerOpacity = 0.5;
        #endregion

        #region Static fields
        /// <summary>
        /// Brush for the insertion separator and its arrow heads; it is passed to each new
        /// InsertionAdorner, which builds and freezes a pen from it.
        /// </summary>
        public static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register(
            "SeparatorBrush",
            typeof (Brush),
            typeof (ViewNavigationControlDragAndDropBehavior));

        /// <summary>
        /// Invoked after a drop that changed an item's position, with a list holding the moved item
        /// and a bool that is true when it moved toward the end.
        /// </summary>
        public static readonly DependencyProperty ItemDroppedCommandProperty = DependencyProperty.Register(
            "ItemDroppedCommand",
            typeof (ICommand),
            typeof (ViewNavigationControlDragAndDropBehavior));

        /// <summary>
        /// Read only in Initialize, default false: when false at attach time no handlers are hooked
        /// up and the behavior does nothing, and later changes have no effect.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled",
            typeof (bool),
            typeof (ViewNavigationControlDragAndDropBehavior),
            new PropertyMetadata(false));
        #endregion

        #region Fields
        /// <summary>
        /// Named data format that marks drag data as movable within the panel; it is looked up by
        /// name, so every instance gets the same format.
        /// </summary>
        private readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");
        /// <summary>
        /// Pointer position at the press, in the coordinates of the top window.
        /// </summary>
        private Point initialMousePosition;
        /// <summary>
        /// Press position relative to the items control's top-left corner, taken when the drag
        /// starts and used to place the ghost.
        /// </summary>
        private Vector initialMouseOffset;
        /// <summary>
        /// Data context of the pressed item; non-null means a press is pending and a move may start
        /// a drag.
        /// </summary>
        private object draggedData;
        private InsertionAdorner insertionAdorner;
        private Window topWindow;
        private FrameworkElement sourceItem;
        private FrameworkElement targetItem;
        /// <summary>
        /// Index in Items where the dropped item will be inserted, recomputed on every drag enter
        /// and drag over.
        /// </summary>
        private int insertionIndex;
        /// <summary>
        /// True when the pointer is over the left half of targetItem, so the separator goes on its
        /// left edge.
        /// </summary>
        private bool isInFirstHalf;
        private DragAdorner dragAdorner;
        private IDropViewOnScreenService dropViewOnScreenService;
        private IFullScreenService fullScreenService;
        /// <summary>
        /// Result of the edit-views permission check, read once in Initialize.
        /// </summary>
        private bool hasAccess;
        #endregion

        #region Public properties
        public ICommand ItemDroppedCommand {
            get { return (ICommand) GetValue(ItemDroppedCommandProperty); }
            set { SetValue(ItemDroppedCommandProperty, value); }
        }
        public Brush SeparatorBrush {
            get { return (Brush) GetValue(SeparatorBrushProperty); }
            set { SetValue(SeparatorBrushProperty, value); }
        }
        public bool IsEnabled {
            get { return (bool) GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }
        /// <summary>
        /// Both conditions are needed: not full-screen mode and edit permission. When false the
        /// private format is left out of the drag data, so the panel itself rejects the drop.
        /// </summary>
        private bool IsReArrangeAllowed => !fullScreenService.IsFullScreenMode && hasAccess;
        #endregion

        #region Protected methods
        /// <summary>
        /// Hooks the preview mouse and drag events on the items control and fetches the services;
        /// the permission is read by waiting on the async check's Result.
        /// </summary>
        protected override void Initialize() {
            if (!IsEnabled) {
                return;
            }
            AssociatedObject.AllowDrop = true;
            AssociatedObject.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewDragEnter += PreviewDragEnter;
            AssociatedObject.PreviewDragOver += PreviewDragOver;
            AssociatedObject.PreviewDragLeave += PreviewDragLeave;
            AssociatedObject.PreviewDrop += PreviewDrop;
            fullScreenService = Prism.ServiceLocator.Get<IFullScreenService>();
            dropViewOnScreenService = Prism.ServiceLocator.Get<IDropViewOnScreenService>();
            hasAccess = Prism.ServiceLocator.Get<IUserPermissionService>().CanEditViewsAsync().Result;
        }

        /// <summary>
        /// Mirrors Initialize by unhooking every handler and turning AllowDrop off.
        /// </summary>
        protected override void Uninitialize() {
            AssociatedObject.AllowDrop = false;
            AssociatedObject.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewDrop -= PreviewDrop;
            AssociatedObject.PreviewDragEnter -= PreviewDragEnter;
            AssociatedObject.PreviewDragOver -= PreviewDragOver;
            AssociatedObject.PreviewDragLeave -= PreviewDragLeave;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Starts tracking a possible drag; only single clicks count, so a double click never
        /// begins one.
        /// </summary>
        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (e.ClickCount != 1) {
                return;
            }
            Visual visual = e.OriginalSource as Visual;
            if (visual == null) {
                return;
            }
            // The window is kept because every later pointer position is taken in the same window
            // coordinates as this press point.
            topWindow = Window.GetWindow(AssociatedObject);
            initialMousePosition = e.GetPosition(topWindow);
            // ContainerFromElement walks up from the clicked visual to its item container; a click
            // outside any item leaves draggedData as it was.
            sourceItem = AssociatedObject.ContainerFromElement(visual) as FrameworkElement;
            if (sourceItem != null) {
                draggedData = sourceItem.DataContext;
            }
        }

        /// <summary>
        /// Turns a held press into a drag once the pointer has moved far enough.
        /// </summary>
        private void PreviewMouseMove(object sender, MouseEventArgs e) {
            if (draggedData == null) {
                return;
            }
            // Get the current mouse position
            Point mousePosition = e.GetPosition(topWindow);
            if (IsMovementBigEnough(initialMousePosition, mousePosition)) {
                // Window press point minus the control's origin in the window. Example: a press at
                // x=150 with the control at x=100 gives an offset of 50.
                initialMouseOffset = initialMousePosition - AssociatedObject.TranslatePoint(new Point(0d, 0d), topWindow);
                DataObject data = new DataObject();
                // Without this entry the panel's drag handlers find no data and refuse the drop;
                // screen drop areas still work from the ViewDropData added below.
                if (IsReArrangeAllowed) {
                    data.SetData(format.Name, draggedData);
                }
                data.SetData(GetViewDropData(draggedData));
                // DoDragDrop blocks until the drop finishes or is cancelled, so the cleanup below
                // runs once per drag.
                DragDrop.DoDragDrop(sender as DependencyObject, data, DragDropEffects.Move);
                dropViewOnScreenService.HideDropAreas();
                RemoveDraggedAdorner();
                // Clearing draggedData stops further moves from starting another drag until a new
                // press.
                draggedData = null;
            }
        }

        /// <summary>
        /// Releasing before the pointer has moved far enough cancels the pending drag.
        /// </summary>
        private void PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            draggedData = null;
        }

        /// <summary>
        /// On entering the panel, screen drop areas and the insertion index are updated first;
        /// then, for movable data only, the ghost and separator are shown.
        /// </summary>
        private void PreviewDragEnter(object sender, DragEventArgs e) {
            DecideDropTarget(e);
            object viewNavigationDraggedData = CanDropInViewNavigationPanel(e);
            if (viewNavigationDraggedData == null) {
                return;
            }
            CreateOrUpdateDraggedAdorner(e.GetPosition(topWindow));
            CreateInsertionAdorner();
            // A ghost collapsed by an earlier drag leave is made visible again.
            if (dragAdorner != null) {
                dragAdorner.Visibility = Visibility.Visible;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Returns the dragged item when the data carries the private format. Otherwise it marks
        /// the event handled with no allowed effect, which gives the no-drop cursor, and the
        /// callers return early.
        /// </summary>
        private object CanDropInViewNavigationPanel(DragEventArgs dragEventArgs) {
            object result = GetViewNavigationPanelDraggedData(dragEventArgs);
            if (result == null) {
                dragEventArgs.Effects = DragDropEffects.None;
                dragEventArgs.Handled = true;
            }
            return result;
        }

        /// <summary>
        /// Keeps the index, ghost position and separator side in step with the pointer while it is
        /// over the panel.
        /// </summary>
        private void PreviewDragOver(object sender, DragEventArgs e) {
            DecideDropTarget(e);
            object viewNavigationDraggedData = CanDropInViewNavigationPanel(e);
            if (viewNavigationDraggedData == null) {
                return;
            }
            CreateOrUpdateDraggedAdorner(e.GetPosition(topWindow));
            // Only the side flag is refreshed here; the separator stays on the element it was
            // created for on drag enter.
            UpdateInsertionAdornerPosition();
            e.Handled = true;
        }

        /// <summary>
        /// The separator is removed, but the ghost is only collapsed, so the next enter can reuse
        /// it.
        /// </summary>
        private void PreviewDragLeave(object sender, DragEventArgs e) {
            object viewNavigationDraggedData = CanDropInViewNavigationPanel(e);
            if (viewNavigationDraggedData == null) {
                return;
            }
            RemoveInsertionAdorner();
            if (dragAdorner != null) {
                dragAdorner.Visibility = Visibility.Collapsed;
            }
            e.Handled = true;
        }

        private void PreviewDrop(object sender, DragEventArgs e) {
            object viewNavigationDraggedData = CanDropInViewNavigationPanel(e);
            if (viewNavigationDraggedData == null) {
                return;
            }
            int? oldIndex = null;
            // When the drag allows a move, the item is first taken out of the list and its old
            // index is kept.
            if ((e.Effects & DragDropEffects.Move) != 0) {
                oldIndex = RemoveItem(viewNavigationDraggedData);
            }
            // Removing an item that sits before the insertion point shifts later items left by
            // one. Example: with A,B,C,D and A dropped after C, insertionIndex is 3; removing A
            // leaves B,C,D, the index becomes 2, and insertion yields B,C,A,D.
            if (oldIndex.HasValue && oldIndex.Value < insertionIndex) {
                insertionIndex--;
            }
            Telvonex.Core.Logging.Log.Info("ControlEvent- User is reordering views. Moved view at position {0} to position {1}", oldIndex, insertionIndex);
            InsertItem(viewNavigationDraggedData);
            RemoveDraggedAdorner();
            RemoveInsertionAdorner();
            e.Handled = true;
            // The command runs only when an old index is known and differs from the new one; the
            // bool is true when the item moved toward the end.
            if (oldIndex.HasValue && insertionIndex != oldIndex) {
                ItemDroppedCommand.Execute(new List<object> { viewNavigationDraggedData, insertionIndex > oldIndex });
            }
        }

        /// <summary>
        /// Null when the drag came without the private format, that is, when reordering was not
        /// allowed at drag start.
        /// </summary>
        private object GetViewNavigationPanelDraggedData(DragEventArgs e) {
            return e.Data.GetData(format.Name);
        }

        /// <summary>
        /// The index is looked up in Items but removal is done on ItemsSource, so removal happens
        /// only when ItemsSource is an IList. The index is returned even when nothing was removed,
        /// and it is -1 for an item that is not found.
        /// </summary>
        private int RemoveItem(object itemToRemove) {
            int result = AssociatedObject.Items.IndexOf(itemToRemove);
            IList itemsSource = AssociatedObject.ItemsSource as IList;
            if (itemToRemove != null && itemsSource != null && result >= 0 && result < itemsSource.Count) {
                itemsSource.RemoveAt(result);
            }
            return result;
        }

        /// <summary>
        /// Inserts at insertionIndex; an index out of range is logged as a warning and not
        /// rethrown, and the earlier removal stays in effect.
        /// </summary>
        private void InsertItem(object itemToInsert) {
            IList itemsSource = AssociatedObject.ItemsSource as IList;
            if (itemToInsert == null || itemsSource == null) {
                return;
            }
            try {
                itemsSource.Insert(insertionIndex, itemToInsert);
            }
            catch (ArgumentOutOfRangeException) {
                Telvonex.Core.Logging.Log.Warn("Insertion index: {0} is not valid", insertionIndex);
            }
        }

        /// <summary>
        /// Only IViewFrameIconViewModel items yield drop data, built from their LayoutItem;
        /// anything else gives null.
        /// </summary>
        private static ViewDropData GetViewDropData(object draggedDataObject) {
            IViewFrameIconViewModel viewFrame = draggedDataObject as IViewFrameIconViewModel;
            if (viewFrame != null) {
                return new ViewDropData(viewFrame.LayoutItem);
            }
            return null;
        }

        /// <summary>
        /// Screen drop areas are offered first, so they appear even when the panel refuses the
        /// data.
        /// </summary>
        private void DecideDropTarget(DragEventArgs e) {
            ShowScreenDropTarget(e);
            ShowViewNavigationPanelDropTarget(e);
        }

        /// <summary>
        /// Sets targetItem, insertionIndex and isInFirstHalf for the current pointer position.
        /// </summary>
        private void ShowViewNavigationPanelDropTarget(DragEventArgs e) {
            object viewNavigationPanelDraggedData = CanDropInViewNavigationPanel(e);
            if (viewNavigationPanelDraggedData == null) {
                return;
            }
            int itemCount = AssociatedObject.Items.Count;
            // An empty control has no target element and inserts at 0.
            if (itemCount > 0) {
                // Over an item container, the index is that item's own, plus one over its right
                // half. Example: over item 2 with width 80, x=30 gives 2 and x=50 gives 3.
                targetItem = AssociatedObject.ContainerFromElement(e.OriginalSource as DependencyObject) as FrameworkElement;
                if (targetItem != null) {
                    Point origin = e.GetPosition(targetItem);
                    insertionIndex = AssociatedObject.ItemContainerGenerator.IndexFromContainer(targetItem);
                    isInFirstHalf = IsInFirstHalf(targetItem, origin);
                    if (!isInFirstHalf) {
                        insertionIndex++;
                    }
                }
                else {
                    // Between or beyond containers, an index of 0 left by an earlier event keeps
                    // the drop before the first item.
                    if (insertionIndex == 0) {
                        targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                        isInFirstHalf = true;
                    }
                    else if (e.GetPosition(sourceItem).X > 0) {
                        targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemCount - 1) as FrameworkElement;
                        isInFirstHalf = false;
                        insertionIndex = itemCount;
                    }
                    else {
                        targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                        isInFirstHalf = true;
                        insertionIndex = 0;
                    }
                }
            }
            else {
                targetItem = null;
                insertionIndex = 0;
            }
        }

        /// <summary>
        /// Whenever the drag carries ViewDropData, wraps it in a new DataObject and asks the
        /// service to show the screen drop areas.
        /// </summary>
        private void ShowScreenDropTarget(DragEventArgs e) {
            object viewDropData = e.Data.GetData(typeof (ViewDropData));
            if (viewDropData == null) {
                return;
            }
            DataObject viewDataObject = new DataObject(viewDropData);
            dropViewOnScreenService.ShowDropAreas(viewDataObject);
        }

        /// <summary>
        /// Creates the ghost on the first call, sized like the source item and painted from it,
        /// then moves it.
        /// </summary>
        private void CreateOrUpdateDraggedAdorner(Point currentPosition) {
            if (dragAdorner == null) {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                VisualBrush brush = new VisualBrush(sourceItem) { Opacity = DragAdornerOpacity };
                dragAdorner = new DragAdorner(AssociatedObject, sourceItem.RenderSize, brush);
                adornerLayer.Add(dragAdorner);
            }
            Point elementLocation = sourceItem.TranslatePoint(new Point(0d, 0d), AssociatedObject);
            // Y stays at the source item's top, so the ghost moves only horizontally. For X, a
            // press at 150 with the control at 100 gives an offset of 50, and a pointer now at 210
            // gives 210 - 150 + 50 = 110, the pointer's distance from the control's left edge.
            dragAdorner.SetOffsets(currentPosition.X - initialMousePosition.X + initialMouseOffset.X, elementLocation.Y);
        }

        /// <summary>
        /// Adds a vertical separator on targetItem's left or right edge; without a target nothing
        /// is shown.
        /// </summary>
        private void CreateInsertionAdorner() {
            if (targetItem != null) {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(targetItem);
                insertionAdorner = new InsertionAdorner(false, isInFirstHalf, targetItem, SeparatorBrush);
                adornerLayer.Add(insertionAdorner);
            }
        }

        private void UpdateInsertionAdornerPosition() {
            if (insertionAdorner != null) {
                insertionAdorner.IsInFirstHalf = isInFirstHalf;
                insertionAdorner.InvalidateVisual();
            }
        }

        /// <summary>
        /// The adorner layer is found through targetItem, and the field is cleared only when that
        /// layer is found.
        /// </summary>
        private void RemoveInsertionAdorner() {
            if (insertionAdorner != null && targetItem != null) {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(targetItem);
                if (adornerLayer != null) {
                    adornerLayer.Remove(insertionAdorner);
                    insertionAdorner = null;
                }
            }
        }

        /// <summary>
        /// Removes the ghost from the control's adorner layer and drops the reference, so the next
        /// drag creates a fresh one.
        /// </summary>
        private void RemoveDraggedAdorner() {
            if (dragAdorner != null) {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                adornerLayer.Remove(dragAdorner);
                dragAdorner = null;
            }
        }

        /// <summary>
        /// Compares only X, so the two halves are left and right, matching a horizontal item
        /// layout.
        /// </summary>
        private static bool IsInFirstHalf(FrameworkElement listItem, Point mousePoint) {
            return mousePoint.X < listItem.ActualWidth / 2d;
        }

        private static bool IsMovementBigEnough(Point initialMousePoint, Point mousePoint) {
            double minimumHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
            double minimumVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;
            // A drag starts once either telvonex reaches the system minimum drag distance.
            return Math.Abs(mousePoint.X - initialMousePoint.X) >= minimumHorizontalDragDistance ||
                Math.Abs(mousePoint.Y - initialMousePoint.Y) >= minimumVerticalDragDistance;
        }
        #endregion

        #region DragAdorner
        /// <summary>
        /// Ghost of the dragged item: a rectangle filled with the given brush, shifted by a
        /// translate appended to the adorner's desired transform.
        /// </summary>
        private class DragAdorner : Adorner {
            private readonly Rectangle child;
            private double offsetLeft;
            private double offsetTop;

            public DragAdorner(UIElement adornedElement, Size size, Brush brush) : base(adornedElement) {
                // Hit testing is turned off on the rectangle so the ghost does not catch the
                // pointer over the items beneath it.
                Rectangle rectangle = new Rectangle {
                    Fill = brush,
                    Width = size.Width,
                    Height = size.Height,
                    IsHitTestVisible = false
                };
                child = rectangle;
            }

            /// <summary>
            /// The rectangle is the single visual child; GetVisualChild returns it for any index.
            /// </summary>
            protected override int VisualChildrenCount => 1;

            /// <summary>
            /// The layer's transform is combined with the stored offsets, so moving the ghost only
            /// changes this transform.
            /// </summary>
            public override GeneralTransform GetDesiredTransform(GeneralTransform transform) {
                return new GeneralTransformGroup {
                    Children = {
                        base.GetDesiredTransform(transform),
                        new TranslateTransform(offsetLeft, offsetTop)
                    }
                };
            }

            /// <summary>
            /// Stores the offsets and asks the adorner layer to update, which reapplies
            /// GetDesiredTransform.
            /// </summary>
            public void SetOffsets(double left, double top) {
                offsetLeft = left;
                offsetTop = top;
                UpdateLocation();
            }

            protected override Size MeasureOverride(Size constraint) {
                child.Measure(constraint);
                return child.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize) {
                child.Arrange(new Rect(finalSize));
                return finalSize;
            }

            protected override Visual GetVisualChild(int index) {
                return child;
            }

            /// <summary>
            /// Does nothing until the adorner has been added to a layer.
            /// </summary>
            private void UpdateLocation() {
                AdornerLayer adornerLayer = Parent as AdornerLayer;
                if (adornerLayer != null) {
                    adornerLayer.Update(AdornedElement);
                }
            }
        }
        #endregion

        #region InsertionAdorner
        /// <summary>
        /// Draws the drop separator: a 2-pixel line along one edge of the adorned item, with a
        /// filled arrow head at each end.
        /// </summary>
        private class InsertionAdorner : Adorner {
            private readonly bool isSeparatorHorizontal;
            private Pen pen;
            private PathGeometry triangle;

            public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, Brush separatorBrush) : base(adornedElement) {
                this.isSeparatorHorizontal = isSeparatorHorizontal;
                IsInFirstHalf = isInFirstHalf;
                // Hit testing is off so the separator does not catch the pointer during the drag.
                IsHitTestVisible = false;
                CreateSeparator(separatorBrush);
            }

            public bool IsInFirstHalf { get; set; }

            /// <summary>
            /// The triangle points along +X, so 90 and -90 degrees turn the two ends of a vertical
            /// line toward each other, and 0 and 180 do the same for a horizontal line.
            /// </summary>
            protected override void OnRender(DrawingContext drawingContext) {
                Point startPoint, endPoint;
                CalculateStartAndEndPoint(out startPoint, out endPoint);
                drawingContext.DrawLine(pen, startPoint, endPoint);
                if (isSeparatorHorizontal) {
                    DrawTriangle(drawingContext, startPoint, 0d);
                    DrawTriangle(drawingContext, endPoint, 180d);
                }
                else {
                    DrawTriangle(drawingContext, startPoint, 90d);
                    DrawTriangle(drawingContext, endPoint, -90d);
                }
            }

            /// <summary>
            /// Moves the origin to the line end and rotates before drawing, then pops both
            /// transforms in reverse order.
            /// </summary>
            private void DrawTriangle(DrawingContext drawingContext, Point origin, double angle) {
                drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
                drawingContext.PushTransform(new RotateTransform(angle));
                drawingContext.DrawGeometry(pen.Brush, null, triangle);
                drawingContext.Pop();
                drawingContext.Pop();
            }

            /// <summary>
            /// A vertical line sits on the left edge, or on the right edge when not in the first
            /// half; horizontal lines use the top and bottom edges instead. Example: an 80 by 30
            /// item in its right half gives (80,0) to (80,30).
            /// </summary>
            private void CalculateStartAndEndPoint(out Point startPoint, out Point endPoint) {
                startPoint = new Point();
                endPoint = new Point();
                double width, height;
                width = AdornedElement.RenderSize.Width;
                height = AdornedElement.RenderSize.Height;
                if (isSeparatorHorizontal) {
                    endPoint.X = width;
                    if (!IsInFirstHalf) {
                        startPoint.Y = height;
                        endPoint.Y = height;
                    }
                }
                else {
                    endPoint.Y = height;
                    if (!IsInFirstHalf) {
                        startPoint.X = width;
                        endPoint.X = width;
                    }
                }
            }

            /// <summary>
            /// The pen and the geometry are frozen, which makes them unmodifiable so they can be
            /// reused on every render.
            /// </summary>
            private void CreateSeparator(Brush separatorBrush) {
                pen = new Pen {
                    Brush = separatorBrush,
                    Thickness = 2d
                };
                pen.Freeze();
                // segment 1
                LineSegment lineSegment1 = new LineSegment(new Point(0d, -5d), false);
                lineSegment1.Freeze();
                // segment 2
                LineSegment lineSegment2 = new LineSegment(new Point(0d, 5d), false);
                lineSegment2.Freeze();
                // path
                PathFigure pathFigure = new PathFigure {
                    StartPoint = new Point(5d, 0d)
                };
                // The points (5,0), (0,-5) and (0,5) form a triangle whose tip lies 5 pixels along
                // +X; its segments are unstroked, so it is only filled.
                pathFigure.Segments.Add(lineSegment1);
                pathFigure.Segments.Add(lineSegment2);
                pathFigure.Freeze();
                triangle = new PathGeometry();
                triangle.Figures.Add(pathFigure);
                triangle.Freeze();
            }
        }
        #endregion
    }
}
