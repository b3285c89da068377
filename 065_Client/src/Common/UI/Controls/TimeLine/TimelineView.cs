/*
 * Renders a horizontally scrolling timeline from two template list boxes, a foreground of pages
 * and a background layer, and keeps both scroll viewers at the same horizontal offset computed
 * from the Position date and ZoomFactor. A transparent Thumb on top receives all mouse input:
 * dragging scrubs the timeline, the wheel changes ZoomFactor, hovering hit-tests the page under
 * the cursor to drive the tooltip view model, and double-clicks jump to a date. Position changes
 * normally scroll the view through OnPositionChanged, but during scrubbing the view scrolls first
 * and Position is then set with the ignorePosition guard so it does not scroll a second time.
 * Dragging past EndDate raises DragReloadOpacity and, on release, asks the TimelineViewModel data
 * context to rebuild its pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine.Private;
using Client.Common.UI.Controls.TimeLine.Private.Page;
using Client.Common.UI.UIHelpers;

#pragma warning disable 618

namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// Template parts are looked up by these names in OnApplyTemplate; any that are missing stay
    /// null and the handlers that need them return early.
    /// </summary>
    [TemplatePart(Name = "PartBackgroundListBox", Type = typeof(ListBox))]
    [TemplatePart(Name = "PartListBox", Type = typeof(ListBox))]
    [TemplatePart(Name = "PartThumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "FirstTimelineMarker", Type = typeof(TimelineMarker))]
    [TemplatePart(Name = "SecondTimelineMarker", Type = typeof(TimelineMarker))]
    [TemplatePart(Name = "PartToolTip", Type = typeof(Popup))]
    public class TimelineView : Control
    {
        /// <summary>
        /// Runs from 0 to 1 while a drag goes past EndDate, so the template can show how close the
        /// release is to triggering a page reload; reset to 0 when the drag ends.
        /// </summary>
        public static readonly DependencyProperty DragReloadOpacityProperty =
            DependencyProperty.Register("DragReloadOpacity", typeof(double), typeof(TimelineView),
                                        new FrameworkPropertyMetadata((double) 0));

        /// <summary>
        /// Date at the centre of the view; each change scrolls both list boxes to it unless it was
        /// set through SetPositionWithoutScrolling.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(DateTime), typeof(TimelineView),
                                        new FrameworkPropertyMetadata(OnPositionChanged));

        /// <summary>
        /// While true, drag deltas on the thumb are ignored entirely.
        /// </summary>
        public static readonly DependencyProperty IsZoomingProperty =
            DependencyProperty.Register("IsZooming", typeof(bool), typeof(TimelineView));

        /// <summary>
        /// Becomes true only once a drag moves further than the system minimum drag distance; it
        /// separates a real scrub from a plain click when the drag completes.
        /// </summary>
        public static readonly DependencyProperty IsScrubbingProperty =
            DependencyProperty.Register("IsScrubbing", typeof(bool), typeof(TimelineView));

        public static readonly DependencyProperty IsDraggingStartedProperty =
            DependencyProperty.Register("IsDraggingStarted", typeof(bool), typeof(TimelineView));

        /// <summary>
        /// Set for the span of a jump and cleared later at ContextIdle priority, so it stays true
        /// while the layout and scrolling caused by the jump run.
        /// </summary>
        public static readonly DependencyProperty IsJumpingProperty =
            DependencyProperty.Register("IsJumping", typeof(bool), typeof(TimelineView));

        /// <summary>
        /// Receives the timeline items under the cursor when the context menu opens.
        /// </summary>
        public static readonly DependencyProperty TargetItemProperty =
            DependencyProperty.Register("TargetItem", typeof(object), typeof(TimelineView));

        /// <summary>
        /// Optional lower bound for jumps and scrubbing; when null, comparisons with it are false
        /// and no clamping happens.
        /// </summary>
        public static readonly DependencyProperty LimitStartProperty =
            DependencyProperty.Register("LimitStart", typeof(DateTime?), typeof(TimelineView));

        public static readonly DependencyProperty LimitEndProperty =
            DependencyProperty.Register("LimitEnd", typeof(DateTime?), typeof(TimelineView));

        public static readonly DependencyProperty CurrentPageIndexProperty =
            DependencyProperty.Register("CurrentPageIndex", typeof(int), typeof(TimelineView));

        /// <summary>
        /// Last date covered by the loaded pages; positions beyond it are clamped on jumps and
        /// start the drag-reload behaviour while scrubbing.
        /// </summary>
        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.Register("EndDate", typeof(DateTime), typeof(TimelineView));

        /// <summary>
        /// Defaults to 1; every change invalidates both item panels so pages are re-measured at the
        /// new scale.
        /// </summary>
        public static readonly DependencyProperty ZoomFactorProperty =
            DependencyProperty.Register("ZoomFactor", typeof(int), typeof(TimelineView),
                                        new FrameworkPropertyMetadata(1, OnZoomFactorChanged));

        /// <summary>
        /// Furthest point of the drag-reload window; a drag beyond it saturates DragReloadOpacity
        /// at 1 and stops scrolling.
        /// </summary>
        private DateTime maxDragReloadDate;

        /// <summary>
        /// EndDate captured when a drag first crosses it; on release the pages are reloaded and
        /// Position is moved here.
        /// </summary>
        private DateTime dragReloadDate;

        /// <summary>
        /// True only while the current drag has reached EndDate; checked and reset in
        /// ThumbOnDragCompleted.
        /// </summary>
        private bool isMaybeDragReloading;

        static TimelineView()
        {
            // Points the default style key at this type so the theme style, which provides the
            // template parts, is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineView),
                                                     new FrameworkPropertyMetadata(typeof(TimelineView)));
        }

        public double DragReloadOpacity
        {
            get => (double) GetValue(DragReloadOpacityProperty);
            set => SetValue(DragReloadOpacityProperty, value);
        }

        public DateTime Position
        {
            get => (DateTime) GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public bool IsScrubbing
        {
            get => (bool) GetValue(IsScrubbingProperty);
            set => SetValue(IsScrubbingProperty, value);
        }

        public bool IsZooming
        {
            get => (bool) GetValue(IsZoomingProperty);
            set => SetValue(IsZoomingProperty, value);
        }

        public bool IsDraggingStarted
        {
            get => (bool) GetValue(IsDraggingStartedProperty);
            set => SetValue(IsDraggingStartedProperty, value);
        }

        public bool IsJumping
        {
            get => (bool) GetValue(IsJumpingProperty);
            set => SetValue(IsJumpingProperty, value);
        }

        public object? TargetItem
        {
            get => GetValue(TargetItemProperty);
            set => SetValue(TargetItemProperty, value);
        }

        public DateTime? LimitEnd
        {
            get => (DateTime?) GetValue(LimitEndProperty);
            set => SetValue(LimitEndProperty, value);
        }

        public DateTime? LimitStart
        {
            get => (DateTime?) GetValue(LimitStartProperty);
            set => SetValue(LimitStartProperty, value);
        }

        public int CurrentPageIndex
        {
            get => (int) GetValue(CurrentPageIndexProperty);
            set => SetValue(CurrentPageIndexProperty, value);
        }

        public DateTime EndDate
        {
            get => (DateTime) GetValue(EndDateProperty);
            set => SetValue(EndDateProperty, value);
        }

        public int ZoomFactor
        {
            get => (int) GetValue(ZoomFactorProperty);
            set => SetValue(ZoomFactorProperty, value);
        }

        /// <summary>
        /// Swapping the thumb unhooks every handler from the old instance first, so re-applying the
        /// template never leaves a thumb with duplicate or stale subscriptions.
        /// </summary>
        public Thumb? Thumb
        {
            get => thumb;
            set
            {
                if (thumb != null)
                {
                    thumb.DragStarted -= ThumbOnDragStarted;
                    thumb.DragDelta -= ThumbOnDragDelta;
                    thumb.DragCompleted -= ThumbOnDragCompleted;
                    thumb.MouseWheel -= ThumbOnMouseWheel;
                    thumb.MouseMove -= ThumbOnMouseMoved;
                    thumb.MouseLeave -= ThumbOnMouseLeave;
                    thumb.ContextMenuOpening -= ThumbOnContextMenuOpening;
                    thumb.MouseDoubleClick -= ThumbOnMouseDoubleClick;
                }

                thumb = value;

                if (thumb != null)
                {
                    thumb.DragStarted += ThumbOnDragStarted;
                    thumb.DragDelta += ThumbOnDragDelta;
                    thumb.DragCompleted += ThumbOnDragCompleted;
                    thumb.MouseWheel += ThumbOnMouseWheel;
                    thumb.MouseMove += ThumbOnMouseMoved;
                    thumb.MouseLeave += ThumbOnMouseLeave;
                    thumb.ContextMenuOpening += ThumbOnContextMenuOpening;
                    thumb.MouseDoubleClick += ThumbOnMouseDoubleClick;
                }
            }
        }

        /// <summary>
        /// Both markers share one double-click handler that jumps to the marker's own position.
        /// </summary>
        private TimelineMarker? FirstTimelineMarker
        {
            get => firstTimelineMarker;
            set
            {
                if (firstTimelineMarker != null)
                    firstTimelineMarker.MouseDoubleClick -= TimelineMarkerOnMouseDoubleClick;

                firstTimelineMarker = value;

                if (firstTimelineMarker != null)
                    firstTimelineMarker.MouseDoubleClick += TimelineMarkerOnMouseDoubleClick;
            }
        }

        private TimelineMarker? SecondTimelineMarker
        {
            get => secondTimelineMarker;
            set
            {
                if (secondTimelineMarker != null)
                    secondTimelineMarker.MouseDoubleClick -= TimelineMarkerOnMouseDoubleClick;

                secondTimelineMarker = value;

                if (secondTimelineMarker != null)
                    secondTimelineMarker.MouseDoubleClick += TimelineMarkerOnMouseDoubleClick;
            }
        }


        /// <summary>
        /// Template children are fetched again every time a template is applied, replacing any
        /// earlier references.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Thumb = GetTemplateChild("PartThumb") as Thumb;
            backgroundListBox = GetTemplateChild("PartBackgroundListBox") as ListBox;
            listBox = GetTemplateChild("PartListBox") as ListBox;
            FirstTimelineMarker = GetTemplateChild("FirstTimelineMarker") as TimelineMarker;
            SecondTimelineMarker = GetTemplateChild("SecondTimelineMarker") as TimelineMarker;
            toolTip = GetTemplateChild("PartToolTip") as Popup;

            // Deferred to Loaded priority because ScrollToDate gives up when the list boxes have
            // no width or no scroll viewer yet, which is the case before layout has run.
            Dispatcher.BeginInvoke(new Action(() => ScrollToDate(Position)), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Only the realized children of the virtualizing panel are read, so the result is the
        /// pages currently generated for display, not every page in the items source; an unloaded
        /// view yields an empty sequence.
        /// </summary>
        internal IEnumerable<TimelinePageViewModel> GetVisiblePages()
        {
            if (!IsLoaded || listBox == null)
                return Enumerable.Empty<TimelinePageViewModel>();

            var pages = new List<TimelinePageViewModel>();

            foreach (var child in listBox.FindVisualChild<VirtualizingUniformedPanel>().Children)
            {
                if ((child as ListBoxItem)?.DataContext is TimelinePageViewModel model)
                    pages.Add(model);
            }

            return pages;
        }

        /// <summary>
        /// The stored context menu X is mirrored (width minus mouse X), so subtracting it minus
        /// half the width adds the mouse distance from centre. For width 800 and a click at X 600
        /// the stored value is 200, 200 minus 400 is -200, and the offset becomes Position's offset
        /// plus 200, the date 200 pixels right of centre.
        /// </summary>
        internal DateTime? GetDateTimePositionOfContextMenu()
        {
            if (!IsLoaded || listBox == null)
                return null;

            var offset = Position.ToHorizontalOffset(listBox.ActualWidth, ZoomFactor) -
                (contextMenuOpenPosition.X - listBox.ActualWidth / 2);

            // Offsets far enough from the centre can convert to a date outside the DateTime range;
            // that case returns null instead of throwing.
            try
            {
                return offset.ToDateTime(listBox.ActualWidth, ZoomFactor);
            }
            catch (ArgumentOutOfRangeException)
            {
                Log.Info("Unable to calculate new timeline offset from dragging in the timeline, due to Datetime value too large");
                return null;
            }
        }

        /// <summary>
        /// Forces a redraw of each realized background page without changing layout.
        /// </summary>
        internal void RefreshVisibleBackgroundPages()
        {
            if (!IsLoaded || backgroundListBox == null)
                return;

            foreach (var child in backgroundListBox.FindVisualChild<VirtualizingUniformedPanel>().Children)
            {
                (child as ListBoxItem).FindVisualChild<TimelineBackgroundPageView>()?.InvalidateVisual();
            }
        }

        /// <summary>
        /// Re-measuring and re-arranging both panels lets them lay out their pages again at the new
        /// ZoomFactor; does nothing until both list boxes exist.
        /// </summary>
        private void InvalidateChildren()
        {
            if (listBox == null || backgroundListBox == null)
                return;

            var itemsPanel = listBox.FindVisualChild<VirtualizingUniformedPanel>();
            itemsPanel?.InvalidateMeasure();
            itemsPanel?.InvalidateArrange();

            var bgItemsPanel = backgroundListBox.FindVisualChild<VirtualizingUniformedPanel>();
            bgItemsPanel?.InvalidateMeasure();
            bgItemsPanel?.InvalidateArrange();
        }

        /// <summary>
        /// Applies the optional limits first, then EndDate; a target past EndDate is clamped to it
        /// and the view model refreshes its pages with false before Position is set.
        /// </summary>
        private void JumpToPosition(DateTime newPos)
        {
            if (newPos > LimitEnd)
                newPos = LimitEnd.Value;
            else if (newPos < LimitStart)
                newPos = LimitStart.Value;

            try
            {
                IsJumping = true;

                if (newPos > EndDate)
                {
                    newPos = EndDate;
                    (DataContext as TimelineViewModel)?.RefreshTimelinePages(false);
                }

                Position = newPos;
            }
            finally
            {
                // Reset runs from the finally block so IsJumping is cleared even if setting
                // Position throws, and it is queued so it happens only after the resulting work
                // settles.
                Dispatcher.BeginInvoke(new Action(() => { IsJumping = false; }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Each precondition logs and returns rather than throwing, because this is called from
        /// property callbacks that can fire before the template or layout is ready.
        /// </summary>
        private void ScrollToDate(DateTime newDate)
        {
            if (listBox == null || backgroundListBox == null)
            {
                Log.Debug("Cannot scroll to date, TimelineView is not initialized");
                return;
            }

            if (listBox.ActualWidth <= 0 || backgroundListBox.ActualWidth <= 0)
            {
                Log.Debug("Cannot scroll to date, TimelineView does not have a width");
                return;
            }

            var backgroundScrollViewer = backgroundListBox.FindVisualChild<ScrollViewer>();
            var scrollViewer = listBox.FindVisualChild<ScrollViewer>();

            if (scrollViewer == null || backgroundScrollViewer == null)
            {
                Log.Debug("Cannot scroll to date, TimelineView does not have a scroll viewer");
                return;
            }

            // One offset, computed from the foreground viewer's width, is applied to both viewers
            // so the background stays aligned with the pages.
            var newHorizontalOffset = newDate.ToHorizontalOffset(scrollViewer.ActualWidth, ZoomFactor);
            scrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
            backgroundScrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
        }

        /// <summary>
        /// While scrubbing the tooltip is closed and no hit test is done, which keeps dragging free
        /// of tooltip updates.
        /// </summary>
        private void ThumbOnMouseMoved(object sender, MouseEventArgs e)
        {
            if (listBox == null)
                return;

            if (IsScrubbing)
            {
                (DataContext as TimelineViewModel)?.ToolTipViewModel.Close();
                return;
            }

            // Cleared before the hit test so that, when the cursor is over no page, values from an
            // earlier move are not reused.
            mouseOverItems = null;
            mouseOverCamera = null;
            VisualTreeHelper.HitTest(listBox, null, HitTestCallback,
                                     new PointHitTestParameters(e.GetPosition(listBox)));

            var viewModel = DataContext as TimelineViewModel;
            if (viewModel == null)
                return;

            var hasOverContent = mouseOverItems?.Any() == true || mouseOverCamera != null;
            if (hasOverContent)
            {
                // The thumb's own cursor is saved only the first time content is hovered, so
                // repeated moves over content do not overwrite it with the arrow.
                if (savedCursor == null)
                    savedCursor = Thumb.Cursor;

                Thumb.Cursor = Cursors.Arrow;
            }
            else if (savedCursor != null)
            {
                Thumb.Cursor = savedCursor;
            }

            if (hasOverContent)
            {
                var currentPos = e.GetPosition(toolTip.PlacementTarget);
                // Integer division snaps the popup to the top of the row under the cursor; with a
                // row height of 20, Y 47 gives 2 rows and an offset of 40.
                toolTip.VerticalOffset = (int) (currentPos.Y / TimelineHelper.RowHeight) * TimelineHelper.RowHeight;
                toolTip.HorizontalOffset = currentPos.X - toolTip.PlacementTarget.RenderSize.Width * 0.5;

                // Recording entries are dropped so the tooltip lists only the other items at that
                // point.
                var items = mouseOverItems?.Where(item => item is not RecordingModel).ToList() ?? new List<object>();
                viewModel.ToolTipViewModel.Update(items, mouseOverCamera, mouseOverDateTime);
            }
            else
            {
                viewModel.ToolTipViewModel.Close();
            }
        }

        private void ThumbOnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            (DataContext as TimelineViewModel)?.ToolTipViewModel.Close();
        }

        /// <summary>
        /// Stops at the first TimelinePageView hit and asks that page, in its own coordinates, for
        /// the items, date and camera under the mouse; other visuals are skipped.
        /// </summary>
        private HitTestResultBehavior HitTestCallback(HitTestResult? result)
        {
            if (result?.VisualHit is not TimelinePageView page)
                return HitTestResultBehavior.Continue;

            var mousePosition = Mouse.GetPosition(page);
            mouseOverItems = page.GetTimelineItems(mousePosition);
            mouseOverDateTime = page.GetDateTime(mousePosition);
            mouseOverCamera = page.GetCamera(mousePosition);

            return HitTestResultBehavior.Stop;
        }

        #region event handlers

        /// <summary>
        /// Records the scroll offset and extent width at drag start; ThumbOnDragDelta measures
        /// every later change from these values rather than accumulating deltas.
        /// </summary>
        private void ThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            var scrollViewer = listBox.FindVisualChild<ScrollViewer>();
            if (scrollViewer == null)
                return;

            scrubbingStartHorizontalOffset = scrollViewer.HorizontalOffset;
            scrubbingStartExtentWidth = scrollViewer.ExtentWidth;
            timeWhenLastDragged = DateTime.Now;
            IsDraggingStarted = true;
            isMaybeDragReloading = false;
        }

        /// <summary>
        /// The final Position comes from the last computed drag time, because throttling in
        /// ThumbOnDragDelta may have skipped setting it on the latest delta.
        /// </summary>
        private void ThumbOnDragCompleted(object? sender, DragCompletedEventArgs e)
        {
            // Ignore the position here, in case Scubbing is done more than 30fps

            SetPositionWithoutScrolling(lastCalculatedPosition);

            IsDraggingStarted = false;
            lastCalculatedPosition = null;

            // Deferred to ContextIdle; if another drag has started meanwhile nothing happens. A
            // click that never became a scrub goes through JumpToPosition with the current
            // Position so limits and the EndDate clamp apply, then IsScrubbing is cleared.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    if (IsDraggingStarted)
                        return;

                    if (!IsScrubbing)
                        JumpToPosition(Position);

                    IsScrubbing = false;
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);


            // Reload only happens when the drag crossed EndDate and ended at or beyond the
            // captured reload date; the pages are rebuilt and Position returns to that date.
            if (isMaybeDragReloading && Position >= dragReloadDate && listBox.IsLoaded)
            {
                (DataContext as TimelineViewModel)?.RefreshTimelinePages(true);
                Position = dragReloadDate;
            }

            DragReloadOpacity = 0;
            isMaybeDragReloading = false;
        }

        /// <summary>
        /// Converts the thumb's cumulative horizontal change into a new scroll offset and date,
        /// clamps it to the limits, manages the drag-reload window past EndDate, scrolls both
        /// viewers and updates Position at a throttled rate.
        /// </summary>
        private void ThumbOnDragDelta(object? sender, DragDeltaEventArgs e)
        {
            if (listBox == null || listBox.Items.IsEmpty || IsZooming)
                return;

            if (!IsScrubbing
             && Math.Abs(e.HorizontalChange) > SystemParameters.MinimumHorizontalDragDistance)
            {
                IsScrubbing = true;
                (DataContext as TimelineViewModel)?.ToolTipViewModel.Close();
            }

            var scrollViewerBackground = backgroundListBox.FindVisualChild<ScrollViewer>();
            var scrollViewer = listBox.FindVisualChild<ScrollViewer>();
            if (scrollViewerBackground == null || scrollViewer == null)
                return;

            // When pages are added or removed during the drag the extent changes and the start
            // offset no longer matches; it is rebased so the current offset equals start plus
            // change, and this delta is skipped.
            if (scrubbingStartExtentWidth != scrollViewer.ExtentWidth)
            {
                // Retry, if this was a different size than the last time this drag event was fired
                scrubbingStartHorizontalOffset = scrollViewer.HorizontalOffset - e.HorizontalChange;
                scrubbingStartExtentWidth = scrollViewer.ExtentWidth;
                return;
            }

            var newHorizontalOffset = scrubbingStartHorizontalOffset + e.HorizontalChange;
            // Offsets outside the scrollable extent are dropped rather than clamped, so the view
            // simply stops at either end.
            if (newHorizontalOffset < 0 || newHorizontalOffset > scrollViewer.ExtentWidth)
                return;

            DateTime newTime;
            try
            {
                newTime = newHorizontalOffset.ToDateTime(scrollViewer.ActualWidth, ZoomFactor);
            }
            catch (ArgumentOutOfRangeException)
            {
                Log.Info("Unable to calculate new timeline offset, from dragging in the timeline. Due to Datetime value too large");
                return;
            }

            // After clamping to a limit the offset is recomputed from the clamped date so the
            // scroll position matches the date shown.
            if (newTime > LimitEnd)
            {
                newTime = LimitEnd.Value;
                newHorizontalOffset = newTime.ToHorizontalOffset(scrollViewer.ActualWidth, ZoomFactor);
            }
            else if (newTime < LimitStart)
            {
                newTime = LimitStart.Value;
                newHorizontalOffset = newTime.ToHorizontalOffset(scrollViewer.ActualWidth, ZoomFactor);
            }

            //
            // Check if we should reload with the new position as the epicenter
            //

            if (newTime >= EndDate)
            {
                // We need to calculate the datetime because we are off limit

                const double secondsPerAction = 500;

                // The window beyond EndDate shrinks as zoom grows: 500 divided by ZoomFactor,
                // added as minutes; at ZoomFactor 5 it spans 100 minutes.
                var secondsPerPixel = secondsPerAction / ZoomFactor;

                dragReloadDate = EndDate;
                maxDragReloadDate = EndDate.AddMinutes(secondsPerPixel);
                isMaybeDragReloading = true;
                // Beyond the window the view stops scrolling and opacity is full; only the
                // remembered time moves on, for use when the drag completes.
                if (newTime > maxDragReloadDate)
                {
                    DragReloadOpacity = 1;
                    lastCalculatedPosition = newTime;
                    return;
                }

                // Opacity is the fraction of the window covered; at ZoomFactor 5, a time 25
                // minutes past EndDate gives 25 / 100 = 0.25, clamped into 0 to 1.
                var percent = (newTime - dragReloadDate).TotalMinutes / (maxDragReloadDate - dragReloadDate).TotalMinutes;
                DragReloadOpacity = Math.Max(Math.Min(percent, 1), 0);
            }
            else if (DragReloadOpacity > 0)
            {
                DragReloadOpacity = 0;
            }

            // Scrolling happens on every delta, while Position is only updated when enough time
            // has passed since the last update.
            scrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
            scrollViewerBackground.ScrollToHorizontalOffset(newHorizontalOffset);

            var currentTime = DateTime.Now;
            var updatesPerSecond = 30;

            // Limits Position updates to roughly 30 per second, one every 33 milliseconds, so
            // bound consumers are not flooded during a fast scrub.
            if (currentTime - timeWhenLastDragged > TimeSpan.FromSeconds(1.0 / updatesPerSecond))
            {
                timeWhenLastDragged = currentTime;
                SetPositionWithoutScrolling(newTime);
            }

            lastCalculatedPosition = newTime;
        }

        /// <summary>
        /// Each notch adds or subtracts ZoomStep, scaled by one plus ZoomFactor divided by 5
        /// rounded down; at ZoomFactor 12 the step is tripled. The result is clamped to the allowed
        /// zoom range and the event is marked handled so nothing else scrolls.
        /// </summary>
        private void ThumbOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var amount = e.Delta > 0
                ? TimelineHelper.ZoomStep
                : -TimelineHelper.ZoomStep;

            amount *= 1 + (int) Math.Floor(ZoomFactor / 5.0);

            ZoomFactor = Math.Min(Math.Max(TimelineHelper.MinZoomFactor, ZoomFactor + amount),
                                  TimelineHelper.MaxZoomFactor);
            e.Handled = true;
        }

        /// <summary>
        /// Stores the items under the cursor as the menu target and the mouse X mirrored against
        /// the list box width; GetDateTimePositionOfContextMenu undoes the mirroring later.
        /// </summary>
        private void ThumbOnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!IsLoaded || listBox == null || !(DataContext is TimelineViewModel))
                return;

            TargetItem = mouseOverItems;
            var pointLeft = Mouse.GetPosition(listBox);
            contextMenuOpenPosition = new Point(listBox.ActualWidth - pointLeft.X, pointLeft.Y);
        }

        /// <summary>
        /// Skipped while ignorePosition is set, because the scroll viewers have already been moved
        /// by the drag.
        /// </summary>
        private static void OnPositionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var timelineView = o as TimelineView;
            if (timelineView != null && timelineView.ignorePosition)
                return;

            if (timelineView?.listBox == null)
            {
                Log.Debug("Cannot scroll to date, TimelineView does not have a view");
                return;
            }

            timelineView.ScrollToDate((DateTime) e.NewValue);
        }

        private static void OnZoomFactorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as TimelineView)?.InvalidateChildren();
        }

        /// <summary>
        /// An icon under the cursor takes precedence, and when several overlap the last one found
        /// is used; otherwise the clicked pixel's distance from the centre is added to the current
        /// scroll offset and converted to a date.
        /// </summary>
        private void ThumbOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (listBox == null || listBox.Items.IsEmpty)
                return;

            var scrollViewer = listBox.FindVisualChild<ScrollViewer>();
            if (scrollViewer == null)
                return;

            DateTime newPos;

            if (mouseOverItems != null && mouseOverItems.Any(i => i is TimelineIcon))
            {
                newPos = ((TimelineIcon) mouseOverItems.Last(i => i is TimelineIcon)).Position;
            }
            else
            {
                var currentPosition = e.GetPosition(listBox);
                var offset = currentPosition.X - listBox.ActualWidth / 2;
                var correctOffset = scrollViewer.HorizontalOffset + offset;

                try
                {
                    newPos = correctOffset.ToDateTime(scrollViewer.ActualWidth, ZoomFactor);
                }
                catch (ArgumentOutOfRangeException)
                {
                    Log.Info("Unable to calculate new timeline offset from dragging in the timeline, due to Datetime value too large");
                    return;
                }
            }

            JumpToPosition(newPos);
        }

        /// <summary>
        /// The marker's position is dereferenced without a null check, so a marker that receives a
        /// double-click is expected to have a position.
        /// </summary>
        private void TimelineMarkerOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is not TimelineMarker tm)
                return;

            var newPos = tm.Position!.Value;
            JumpToPosition(newPos);
        }

        #endregion

        /// <summary>
        /// A null position leaves Position unchanged. The guard flag makes OnPositionChanged return
        /// early, so setting Position does not scroll the view again.
        /// </summary>
        private void SetPositionWithoutScrolling(DateTime? position)
        {
            if (position == null)
                return;

            ignorePosition = true;
            Position = position.Value;
            ignorePosition = false;
        }

        private ListBox? backgroundListBox;

        private ListBox? listBox;

        private Thumb? thumb;

        private TimelineMarker? firstTimelineMarker;

        private TimelineMarker? secondTimelineMarker;

        private Popup? toolTip;

        /// <summary>
        /// Guard flag read by OnPositionChanged; it is only true during the single assignment
        /// inside SetPositionWithoutScrolling.
        /// </summary>
        private bool ignorePosition;

        /// <summary>
        /// Most recent date computed by a drag delta, even when throttling kept it out of Position;
        /// cleared when a drag completes.
        /// </summary>
        private DateTime? lastCalculatedPosition;

        private Cursor? savedCursor;

        /// <summary>
        /// Mouse X is stored as its distance from the list box's right edge, not from the left.
        /// </summary>
        private Point contextMenuOpenPosition;

        private CameraModel? mouseOverCamera;

        /// <summary>
        /// Items found under the cursor by the last hit test; null when the cursor was over no
        /// page.
        /// </summary>
        private IList<object>? mouseOverItems;

        private DateTime mouseOverDateTime;

        private DateTime timeWhenLastDragged;

        /// <summary>
        /// Scroll offset that drag deltas are measured from; rebased when the extent width changes
        /// during a drag.
        /// </summary>
        private double scrubbingStartHorizontalOffset;

        private double scrubbingStartExtentWidth;
    }
}
