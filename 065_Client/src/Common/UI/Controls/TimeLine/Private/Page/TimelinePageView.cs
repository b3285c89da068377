/*
 * Renders one page of a camera timeline as a WPF element. MeasureOverride sizes it to one
 * RowHeight band per camera plus a bottom margin, with a zoomed page width. OnRender paints
 * loading, error or outside-range shading, then for each row the merged recording bars, duration
 * events, hatched hidden segments, export exclusions and icon badges, with padlocks on top.
 * Drawing is limited to a padded time window around TimelinePosition, and OnTimelineChanged
 * re-renders only when the visible window leaves it. Each full render rebuilds the hit-test maps
 * that GetTimelineItems reads, and brushes and badge images are cached frozen.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Client.Common.Cameras.Data;
using Client.Recordings.Data;
using Client.Recordings.Export.Private;
using Client.Recordings.VideoRedaction;
using static Client.Common.UI.Controls.TimeLine.Private.TimelineHelper;

namespace Client.Common.UI.Controls.TimeLine.Private.Page;

internal partial class TimelinePageView : FrameworkElement
{
    /// <summary>
    /// The default position is taken once, when the type is initialized. Position and size changes
    /// do not invalidate rendering by themselves; OnTimelineChanged decides whether a redraw is
    /// needed.
    /// </summary>
    public static readonly DependencyProperty TimelinePositionProperty =
        DependencyProperty.Register(nameof(TimelinePosition), typeof(DateTime?),
            typeof(TimelinePageView), new FrameworkPropertyMetadata(DateTime.UtcNow, OnTimelineChanged));

    /// <summary>
    /// Pixel width of the visible area; together with the measured page width it sets how much page
    /// time around TimelinePosition counts as visible.
    /// </summary>
    public static readonly DependencyProperty TimelineSizeProperty =
        DependencyProperty.Register(nameof(TimelineSize), typeof(int?), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(1000, OnTimelineChanged));

    /// <summary>
    /// The brush properties below re-render the element on change through AffectsRender.
    /// </summary>
    public static readonly DependencyProperty RecordingBrushProperty =
        DependencyProperty.Register(nameof(RecordingBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty FadedRecordingBrushProperty =
        DependencyProperty.Register(nameof(FadedRecordingBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty ExportedExclusionBrushProperty =
        DependencyProperty.Register(nameof(ExportedExclusionBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty BackgroundBrushProperty =
        DependencyProperty.Register(nameof(BackgroundBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty LoadingBrushProperty =
        DependencyProperty.Register(nameof(LoadingBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty LoadFailedBrushProperty =
        DependencyProperty.Register(nameof(LoadFailedBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty OutsideRangeBrushProperty =
        DependencyProperty.Register(nameof(OutsideRangeBrush), typeof(Brush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// The badge brushes are typed SolidColorBrush, and three of them form part of the badge image
    /// cache key in GetTimelineIconImage.
    /// </summary>
    public static readonly DependencyProperty BadgeDefaultForegroundBrushProperty =
        DependencyProperty.Register(nameof(BadgeDefaultForegroundBrush), typeof(SolidColorBrush),
            typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty KeyFrameUnselectedForegroundBrushProperty =
        DependencyProperty.Register(nameof(KeyFrameUnselectedForegroundBrush), typeof(SolidColorBrush),
            typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty BadgeDefaultBackgroundBrushProperty =
        DependencyProperty.Register(nameof(BadgeDefaultBackgroundBrush), typeof(SolidColorBrush),
            typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty BadgeBorderBrushProperty =
        DependencyProperty.Register(nameof(BadgeBorderBrush), typeof(SolidColorBrush), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Weight of the event colour in GetFadedBrush's blend with the background; 0.5 mixes the two
    /// evenly.
    /// </summary>
    public static readonly DependencyProperty NotSelectedOpacityProperty =
        DependencyProperty.Register(nameof(NotSelectedOpacity), typeof(double), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(0.5, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Hit-test maps from each item to its drawn rectangle, refilled during each full render and
    /// queried by GetTimelineItems; while the page is loading or failed they keep the previous
    /// render's contents.
    /// </summary>
    private readonly IDictionary<EventModel, Rect> eventPositions = new Dictionary<EventModel, Rect>();
    private readonly IDictionary<RecordingModel, Rect> recordingPositions = new Dictionary<RecordingModel, Rect>();
    private readonly IDictionary<TimelineIcon, Rect> iconPositions = new Dictionary<TimelineIcon, Rect>();
    /// <summary>
    /// Per-colour brush caches for duration events, normal and faded; entries are frozen and are
    /// not replaced once created.
    /// </summary>
    private readonly IDictionary<System.Windows.Media.Color, Brush> eventBrushes = new Dictionary<System.Windows.Media.Color, Brush>();
    private readonly IDictionary<System.Windows.Media.Color, Brush> fadedEventBrushes = new Dictionary<System.Windows.Media.Color, Brush>();

    /// <summary>
    /// Badge images keyed by a combined hash of the glyph string and the three badge brushes.
    /// </summary>
    private readonly IDictionary<int, DrawingImage> timelineIconCache = new Dictionary<int, DrawingImage>();

    public static readonly DependencyProperty DebugDrawProperty =
        DependencyProperty.Register(nameof(DebugDraw), typeof(bool), typeof(TimelinePageView),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Debug outputs, written once per render from the counter fields when DebugDraw is on.
    /// </summary>
    public static readonly DependencyProperty DebugRenderDurationProperty =
        DependencyProperty.Register(nameof(DebugRenderDuration), typeof(double), typeof(TimelinePageView));

    public static readonly DependencyProperty DebugRenderedIconCountProperty =
        DependencyProperty.Register(nameof(DebugRenderedIconCount), typeof(int), typeof(TimelinePageView));

    public static readonly DependencyProperty DebugRenderedDurationEventCountProperty =
        DependencyProperty.Register(nameof(DebugRenderedDurationEventCount), typeof(int), typeof(TimelinePageView));

    public static readonly DependencyProperty DebugRenderedRecordingCountProperty =
        DependencyProperty.Register(nameof(DebugRenderedRecordingCount), typeof(int), typeof(TimelinePageView));

    /// <summary>
    /// Caps the corner radius at half the rectangle's width, so two rounded ends can meet but not
    /// overlap.
    /// </summary>
    private const double MaxCornerRadiusFraction = 0.5;
    /// <summary>
    /// Minimum pixel distance between drawn badge centres; it is also the bucket width in
    /// DrawIconBadges.
    /// </summary>
    private const double BadgeMergeThreshold = 1d;
    /// <summary>
    /// Shared frozen drawing resources, built once for the type and usable by every instance.
    /// </summary>
    private static readonly Brush HiddenHatchBrush = CreateHiddenHatchBrush();
    private static readonly Geometry LockIconGeometry = CreateLockIconGeometry();
    private static readonly Brush LockIconBrush = CreateLockIconBrush();
    private static readonly Brush LockIconCircleFillBrush = CreateFrozenBrush(System.Windows.Media.Colors.White);
    private static readonly Pen LockIconCirclePen =
        CreateFrozenPen(System.Windows.Media.Color.FromArgb(200, 80, 80, 80), 1.2);
    private readonly Stopwatch renderStopwatch = new();
    /// <summary>
    /// Size from the last measure pass. The width and pixelDurationInHours fields feed every
    /// time-to-pixel conversion, so rendering relies on MeasureOverride having run for the current
    /// view model.
    /// </summary>
    private double height;
    private double width;
    private double pixelDurationInHours;
    /// <summary>
    /// Padded time window used by the last render, which OnTimelineChanged compares against. Both
    /// start at DateTime.MinValue, so the first timeline change with a view model always
    /// invalidates.
    /// </summary>
    private DateTime drawingAreaStart;
    private DateTime drawingAreaEnd;
    /// <summary>
    /// Counters accumulated during one render and published by DrawDebugStatistics.
    /// </summary>
    private int debugRenderedIconCount;
    private int debugRenderedDurationEventCount;
    private int debugRenderedRecordingCount;

    static TimelinePageView()
    {
        // Lets a style keyed by this type apply as the element's default style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelinePageView),
            new FrameworkPropertyMetadata(typeof(TimelinePageView)));
    }

    /// <summary>
    /// The current position of the timeline in normal mode.
    /// </summary>
    public DateTime? TimelinePosition
    {
        get => (DateTime?)GetValue(TimelinePositionProperty);
        set => SetValue(TimelinePositionProperty, value);
    }

    /// <summary>
    /// The width of the visible timeline area in pixels in normal mode.
    /// </summary>
    public int? TimelineSize
    {
        get => (int?)GetValue(TimelineSizeProperty);
        set => SetValue(TimelineSizeProperty, value);
    }

    /// <summary>
    /// The brush to paint recording lines with.
    /// </summary>
    public Brush RecordingBrush
    {
        get => (Brush)GetValue(RecordingBrushProperty);
        set => SetValue(RecordingBrushProperty, value);
    }

    /// <summary>
    /// The brush to paint unselected cameras recording lines with.
    /// </summary>
    public Brush FadedRecordingBrush
    {
        get => (Brush)GetValue(FadedRecordingBrushProperty);
        set => SetValue(FadedRecordingBrushProperty, value);
    }

    /// <summary>
    /// The brush to paint unexported areas with.
    /// </summary>
    public Brush ExportedExclusionBrush
    {
        get => (Brush)GetValue(ExportedExclusionBrushProperty);
        set => SetValue(ExportedExclusionBrushProperty, value);
    }

    /// <summary>
    /// The background brush of the timeline.
    /// </summary>
    public Brush BackgroundBrush
    {
        get => (Brush)GetValue(BackgroundBrushProperty);
        set => SetValue(BackgroundBrushProperty, value);
    }

    /// <summary>
    /// The brush used when an area is loading.
    /// </summary>
    public Brush LoadingBrush
    {
        get => (Brush)GetValue(LoadingBrushProperty);
        set => SetValue(LoadingBrushProperty, value);
    }

    /// <summary>
    /// The brush used when an area fails to load.
    /// </summary>
    public Brush LoadFailedBrush
    {
        get => (Brush)GetValue(LoadFailedBrushProperty);
        set => SetValue(LoadFailedBrushProperty, value);
    }

    /// <summary>
    /// The brush used when an area is outside the licensed range.
    /// </summary>
    public Brush OutsideRangeBrush
    {
        get => (Brush)GetValue(OutsideRangeBrushProperty);
        set => SetValue(OutsideRangeBrushProperty, value);
    }

    /// <summary>
    /// The foreground brush of the icon badges.
    /// </summary>
    public SolidColorBrush BadgeDefaultForegroundBrush
    {
        get => (SolidColorBrush)GetValue(BadgeDefaultForegroundBrushProperty);
        set => SetValue(BadgeDefaultForegroundBrushProperty, value);
    }

    public SolidColorBrush KeyFrameUnselectedForegroundBrush
    {
        get => (SolidColorBrush)GetValue(KeyFrameUnselectedForegroundBrushProperty);
        set => SetValue(KeyFrameUnselectedForegroundBrushProperty, value);
    }

    /// <summary>
    /// The background brush of the icon badges.
    /// </summary>
    public SolidColorBrush BadgeDefaultBackgroundBrush
    {
        get => (SolidColorBrush)GetValue(BadgeDefaultBackgroundBrushProperty);
        set => SetValue(BadgeDefaultBackgroundBrushProperty, value);
    }

    /// <summary>
    /// The border brush of the icon badges.
    /// </summary>
    public SolidColorBrush BadgeBorderBrush
    {
        get => (SolidColorBrush)GetValue(BadgeBorderBrushProperty);
        set => SetValue(BadgeBorderBrushProperty, value);
    }

    /// <summary>
    /// The opacity of a recording that is not selected.
    /// </summary>
    public double NotSelectedOpacity
    {
        get => (double)GetValue(NotSelectedOpacityProperty);
        set => SetValue(NotSelectedOpacityProperty, value);
    }

    /// <summary>
    /// The drawing padding factor.
    /// </summary>
    public double RelativePadding { get; set; }

    /// <summary>
    /// Indicates whether the debug mode is active.
    /// </summary>
    public bool DebugDraw
    {
        get => (bool)GetValue(DebugDrawProperty);
        set => SetValue(DebugDrawProperty, value);
    }

    /// <summary>
    /// The duration of the previous render in milliseconds.
    /// </summary>
    public double DebugRenderDuration
    {
        get => (double)GetValue(DebugRenderDurationProperty);
        private set => SetValue(DebugRenderDurationProperty, value);
    }

    /// <summary>
    /// The amount of icons rendered in the previous render.
    /// </summary>
    public int DebugRenderedIconCount
    {
        get => (int)GetValue(DebugRenderedIconCountProperty);
        private set => SetValue(DebugRenderedIconCountProperty, value);
    }

    /// <summary>
    /// The amount of duration events rendered in the previous render.
    /// </summary>
    public int DebugRenderedDurationEventCount
    {
        get => (int)GetValue(DebugRenderedDurationEventCountProperty);
        private set => SetValue(DebugRenderedDurationEventCountProperty, value);
    }

    /// <summary>
    /// The amount of recordings rendered in the previous render.
    /// </summary>
    public int DebugRenderedRecordingCount
    {
        get => (int)GetValue(DebugRenderedRecordingCountProperty);
        private set => SetValue(DebugRenderedRecordingCountProperty, value);
    }

    /// <summary>
    /// Walks the camera bands from the top, each RowHeight tall, in State.Cameras order, which is
    /// the order RenderTimelineItems stacks rows in. A Y below the last band, including the bottom
    /// margin, gives null. With a RowHeight of 30, Y 65 falls in the third band, 60 to 90.
    /// </summary>
    public CameraModel? GetCamera(Point pos)
    {
        if (DataContext is not TimelinePageViewModel vm)
        {
            return null;
        }

        var top = 0.0;
        foreach (var camera in vm.State.Cameras)
        {
            var height = RowHeight;
            if (pos.Y >= top && pos.Y < top + height)
            {
                return camera.Camera;
            }

            top += height;
        }

        return null;
    }

    /// <summary>
    /// Maps X linearly onto the page's time span using the measured width: on a 24 hour page 2400
    /// px wide, X 600 gives Start plus 6 hours. Without a view model it falls back to the current
    /// UTC time.
    /// </summary>
    public DateTime GetDateTime(Point pos)
    {
        if (DataContext is not TimelinePageViewModel vm)
        {
            return DateTime.UtcNow;
        }

        var totalHours = (vm.End - vm.Start).TotalHours;
        var mouseOverDateTime = vm.Start.AddHours(pos.X / width * totalHours);
        return mouseOverDateTime;
    }

    /// <summary>
    /// Collects what lies under the point, using the rectangles recorded in the last render: at
    /// most one icon, the one nearest in time to the pointer, then every duration event and
    /// recording whose rectangle contains the point. Returns null rather than an empty list.
    /// </summary>
    public IList<object>? GetTimelineItems(Point pos)
    {
        var items = new List<object>();
        var mouseOverDateTime = GetDateTime(pos);

        // Closest icon details result
        var iconResult = iconPositions.Where(p => p.Value.Contains(pos))
            .Select(p => p.Key)
            .OfType<TimelineIcon>()
            .OrderBy(timelineIcon => Math.Abs((timelineIcon.Position - mouseOverDateTime).Ticks))
            .FirstOrDefault();
        if (iconResult != null)
        {
            items.Add(iconResult);
            mouseOverDateTime = iconResult.Position;
        }

        // Assert event details result
        items.AddRange(eventPositions.Where(p => p.Value.Contains(pos))
            .Select(p => p.Key)
        );

        // Recording details result
        items.AddRange(recordingPositions.Where(p => p.Value.Contains(pos))
            .Select(p => p.Key)
        );

        return !items.IsEmpty() ? items : null;
    }

    /// <summary>
    /// Height is one RowHeight per camera plus PageBottomMargin; width scales PageWidth by
    /// ZoomFactor. pixelDurationInHours is hours per pixel, so a 24 hour page at 2400 px gives 0.01
    /// h, or 36 seconds. Null-reference and out-of-range failures are logged and yield Size.Empty
    /// instead of propagating.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        try
        {
            if (DataContext is not TimelinePageViewModel vm)
            {
                return base.MeasureOverride(availableSize);
            }

            height = vm.State.Cameras.Count() * RowHeight;
            height += PageBottomMargin;
            width = PageWidth * vm.State.ZoomFactor;
            pixelDurationInHours = (vm.End - vm.Start).TotalHours / width;
            return new Size(width, height);
        }
        catch (NullReferenceException ex)
        {
            Log.Warn($"Measure override failed: {ex}");
            return Size.Empty;
        }
        catch (ArgumentOutOfRangeException ex)
        {
            Log.Warn($"Measure override failed: {ex}");
            return Size.Empty;
        }
    }

    protected override void OnRender(DrawingContext context)
    {
        // DebugDraw is read once, so the stopwatch restart here and the statistics published at
        // every exit below are decided by the same value.
        var debugDrawing = DebugDraw;
        if (debugDrawing)
        {
            renderStopwatch.Restart();
            (DataContext as TimelinePageViewModel)?.State?.FrameTimer.NotifyDrawStarted();
        }

        base.OnRender(context);
        // Without a view model, position or size nothing is drawn, though debug statistics are
        // still published, carrying the previous render's counts.
        if (DataContext is not TimelinePageViewModel timelinePageViewModel ||
            TimelinePosition is null ||
            TimelineSize is null)
        {
            DrawDebugStatistics(context, debugDrawing);
            return;
        }
        ResetDebugStatistics();

        // Pages in the future count as loaded, so they skip the loading fill and go on to range
        // shading.
        var isLoaded = timelinePageViewModel.IsLoaded || timelinePageViewModel.IsInFuture;
        if (!isLoaded)
        {
            context.DrawRectangle(LoadingBrush, null, new Rect(0, 0, width, height));
        }
        else if (timelinePageViewModel.HasError)
        {
            context.DrawRectangle(LoadFailedBrush, null, new Rect(0, 0, width, height));
        }
        else
        {
            var limitStart = timelinePageViewModel.State.LimitStart;
            var limitEnd = timelinePageViewModel.State.LimitEnd;
            var totalHours = (timelinePageViewModel.End - timelinePageViewModel.Start).TotalHours;
            // Shades the parts of the page before LimitStart and after LimitEnd. A null limit
            // makes the lifted comparison false, so there is no shading and no Value access.
            // Math.Min caps a band at the whole page: on a 0:00 to 24:00 page with LimitStart at
            // 6:00, the band covers 6/24 of the width.
            if (limitStart > timelinePageViewModel.Start)
            {
                var w = Math.Min((limitStart!.Value - timelinePageViewModel.Start).TotalHours, totalHours) /
                        totalHours * width;
                context.DrawRectangle(OutsideRangeBrush, null, new Rect(0, 0, w, height));
            }

            if (limitEnd < timelinePageViewModel.End)
            {
                var w = Math.Min((timelinePageViewModel.End - limitEnd!.Value).TotalHours, totalHours) /
                        totalHours * width;
                context.DrawRectangle(OutsideRangeBrush, null, new Rect(width - w, 0, w, height));
            }
        }

        // Loading or failed pages draw no items and leave the hit-test maps as they were.
        if (!isLoaded || timelinePageViewModel.HasError)
        {
            DrawDebugStatistics(context, debugDrawing);
            return;
        }

        // The hit-test maps are rebuilt from scratch by the drawing calls below.
        eventPositions.Clear();
        recordingPositions.Clear();
        iconPositions.Clear();
        if (!timelinePageViewModel.Rows.Any())
        {
            DrawDebugStatistics(context, debugDrawing);
            return;
        }

        // Half the visible span in hours: the visible pixel width as a share of the page width,
        // times HourRange, halved. For example, TimelineSize 1000, width 2000 and an HourRange of
        // 24 give 6 hours on each side of the position.
        var dt = TimeSpan.FromHours(TimelineSize.Value / width * HourRange / 2);
        var start = TimelinePosition.Value - dt;
        var end = TimelinePosition.Value + dt;
        // Each side is widened by twice RelativePadding times dt and then clamped to the page.
        // With dt at 6 hours and RelativePadding at 0.5, the drawn area runs from 12 hours before
        // to 12 hours after the position, so small scrolls stay inside it without a redraw.
        drawingAreaStart = ExportHelper.Clamped(
            start.AddTicks((long)(dt.Ticks * -RelativePadding * 2)), timelinePageViewModel.Start,
            timelinePageViewModel.End
        );
        drawingAreaEnd = ExportHelper.Clamped(
            end.AddTicks((long)(dt.Ticks * RelativePadding * 2)), timelinePageViewModel.Start,
            timelinePageViewModel.End
        );

        RenderTimelineItems(context, timelinePageViewModel);
        DrawDebugStatistics(context, debugDrawing);
    }

    /// <summary>
    /// Property-changed callback shared by TimelinePosition and TimelineSize; it forwards to the
    /// instance method.
    /// </summary>
    private static void OnTimelineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        (obj as TimelinePageView)?.OnTimelineChanged();
    }

    /// <summary>
    /// Recomputes the unpadded visible window, clamped to the page, and invalidates only when that
    /// window reaches outside the last drawn area, so scrolling within the padding costs no render.
    /// The frame timer is notified before InvalidateVisual.
    /// </summary>
    private void OnTimelineChanged()
    {
        if (DataContext is not TimelinePageViewModel timelinePageViewModel ||
            TimelinePosition.HasValue == false ||
            TimelineSize.HasValue == false)
        {
            return;
        }

        var dt = TimeSpan.FromHours(TimelineSize.Value / width * HourRange / 2);
        var start = ExportHelper.Clamped(TimelinePosition.Value - dt, timelinePageViewModel.Start, timelinePageViewModel.End);
        var end = ExportHelper.Clamped(TimelinePosition.Value + dt, timelinePageViewModel.Start, timelinePageViewModel.End);
        if (drawingAreaStart > start || drawingAreaEnd < end)
        {
            timelinePageViewModel.State?.FrameTimer.NotifyInvalidated();
            InvalidateVisual();
        }
    }

    /// <summary>
    /// Draws row by row in State.Cameras order, stacking rows RowHeight apart from the top, so
    /// positions agree with GetCamera. Icons are filtered once to the drawing area and the active
    /// TimelineFilter, then grouped by camera. Icons with a null CameraId are drawn on the first
    /// row, and padlocks are drawn last, above every row.
    /// </summary>
    private void RenderTimelineItems(DrawingContext drawingContext, TimelinePageViewModel timelinePageViewModel)
    {
        // Update all camera selections so we know which lines to fade
        var hasCameraSelections = timelinePageViewModel.State.Cameras.Any(c => c.IsSelected);
        var hasEventSelections = timelinePageViewModel.HasEventSelections();

        // Gathers hidden duration-event rectangles from all rows for the padlocks drawn at the
        // end.
        var hiddenRects = new List<Rect>();
        var relevantIcons = timelinePageViewModel.GetRelevantIcons()
            .Where(icon =>
                icon.Position.IsWithin(drawingAreaStart, drawingAreaEnd) &&
                !timelinePageViewModel.TimelineFilter.Contains(icon.FilterType))
            .ToLookup(icon => icon.CameraId);

        var startY = 0.0;
        foreach (var row in timelinePageViewModel.Rows.OrderBy(row =>
                     timelinePageViewModel.State.Cameras.IndexOf(c => c.Camera == row.Camera)))
        {
            // Each row's camera must appear in State.Cameras, or First throws.
            var camera = timelinePageViewModel.State.Cameras.First(c => c.Camera == row.Camera);
            var (recordingRects, hiddenRecordingRects) = GetRecordingRects(startY, row, timelinePageViewModel);

            debugRenderedRecordingCount += recordingRects.Count + hiddenRecordingRects.Count;
            // Layers are painted in this order: visible recordings, visible events, hatched hidden
            // recordings, hidden events, the export exclusion overlay, then badges, so later
            // layers cover earlier ones.
            DrawRecordingRects(drawingContext, recordingRects, camera.IsSelected, hasCameraSelections);
            DrawDurationEvents(
                drawingContext, startY, row, timelinePageViewModel, camera.IsSelected,
                hasCameraSelections, false, hiddenRects
            );
            DrawHiddenRecordingRects(drawingContext, hiddenRecordingRects);
            DrawDurationEvents(
                drawingContext, startY, row, timelinePageViewModel, camera.IsSelected,
                hasCameraSelections, true, hiddenRects
            );
            if (hasEventSelections)
            {
                DrawExportExclusion(drawingContext, startY, row, timelinePageViewModel);
            }

            var cameraId = new CameraId(row.Camera);
            // A lookup returns an empty sequence for a missing key, so rows without icons only
            // fail the Any check.
            var icons = relevantIcons[cameraId];
            if (icons.Any())
            {
                DrawIconBadges(drawingContext, startY, icons, timelinePageViewModel);
            }

            startY += RowHeight;
        }

        // Draw non-camera specific icons if we have any
        var independentIcons = relevantIcons[null];
        if (independentIcons.Any())
        {
            DrawIconBadges(drawingContext, 0, independentIcons, timelinePageViewModel);
        }

        foreach (var hiddenRect in hiddenRects)
        {
            DrawLockIcon(drawingContext, hiddenRect);
        }
    }

    /// <summary>
    /// Merges the row's recordings into drawn bars, while each recording keeps its own hit-test
    /// rectangle from its real Start and End. Bars are built from StartInPage and EndInPage. A new
    /// bar begins when the hidden flag changes or when the gap in real time or in page time exceeds
    /// GetMergeThreshold; otherwise the current bar extends. Gaps are measured against the running
    /// end, in the order row.Recordings yields them. Visible and hidden bars are returned
    /// separately.
    /// </summary>
    private (IReadOnlyList<Rect> VisibleRects, IReadOnlyList<Rect> HiddenRects) GetRecordingRects(double startY,
        TimeLineRowModel row,
        TimelinePageViewModel model)
    {
        DateTime? mergedStart = null;
        DateTime? mergedEnd = null;
        DateTime? mergedRealEnd = null;
        var mergedIsHidden = false;
        var visibleRects = new List<Rect>();
        var hiddenRects = new List<Rect>();

        foreach (var recording in row.Recordings)
        {
            // Null entries and recordings outside the padded drawing area are skipped and get no
            // hit-test rectangle.
            if (recording is null || !recording.IsOverlappingRange(drawingAreaStart, drawingAreaEnd))
            {
                continue;
            }

            var rect = GetRectangle(recording.Start, recording.End, startY, RecordingHeight, model);
            // An empty rectangle means GetRectangle found no positive width; such a recording is
            // neither hit-testable nor merged.
            if (rect == Rect.Empty)
            {
                continue;
            }

            // Record the position of this RecordingModel for click hit-testing.
            recordingPositions[recording] = rect;

            // The first kept recording opens the run.
            if (mergedStart == null)
            {
                mergedStart = recording.StartInPage;
                mergedEnd = recording.EndInPage;
                mergedRealEnd = recording.End;
                mergedIsHidden = recording.IsHidden;
            }
            else if (recording.IsHidden != mergedIsHidden ||
                     // Materialize downloaded blocks have contiguous StartInPage/EndInPage but are not
                     // contiguous in real time, so merging them can hide unavailable source recordings.
                     // Keep their drawn boundaries, while still hit-testing each RecordingModel separately.
                     (recording.Start - mergedRealEnd) > GetMergeThreshold() ||
                     (recording.StartInPage - mergedEnd!.Value) > GetMergeThreshold())
            {
                // Closes the current run as one bar and opens a new run from this recording.
                FlushRecordingRange(mergedStart.Value, mergedEnd.Value, startY, mergedIsHidden,
                    visibleRects, hiddenRects, model);
                mergedStart = recording.StartInPage;
                mergedEnd = recording.EndInPage;
                mergedRealEnd = recording.End;
                mergedIsHidden = recording.IsHidden;
            }
            else
            {
                // Overlapping or nearly touching recordings widen the run; mergedRealEnd keeps the
                // latest real end, so later gaps are measured from it.
                mergedEnd = ExportHelper.MaxOf(recording.EndInPage, mergedEnd);
                mergedRealEnd = recording.End > mergedRealEnd ? recording.End : mergedRealEnd;
            }
        }

        // Flushes the last open run; with no kept recordings nothing is added.
        if (mergedStart != null)
        {
            FlushRecordingRange(mergedStart.Value, mergedEnd!.Value, startY, mergedIsHidden,
                visibleRects, hiddenRects, model);
        }

        return (visibleRects, hiddenRects);
    }

    /// <summary>
    /// Turns a merged page-time run into one bar and files it by hidden state; a run that maps to
    /// no width is dropped.
    /// </summary>
    private void FlushRecordingRange(DateTime start, DateTime end, double startY, bool isHidden,
        List<Rect> visibleRects, List<Rect> hiddenRects, TimelinePageViewModel model)
    {
        var rect = GetRectangle(start, end, startY, RecordingHeight, model);
        if (rect == Rect.Empty)
        {
            return;
        }

        (isHidden ? hiddenRects : visibleRects).Add(rect);
    }

    /// <summary>
    /// Recordings use the full brush when their camera is selected or when no camera is selected at
    /// all, and the faded brush only when some other camera is selected.
    /// </summary>
    private void DrawRecordingRects(DrawingContext drawingContext, IReadOnlyList<Rect> recordingRects,
        bool isCameraSelected,
        bool isAnyCameraSelected)
    {
        foreach (var rect in recordingRects)
        {
            if (rect == Rect.Empty)
            {
                continue;
            }

            if (isCameraSelected || !isAnyCameraSelected)
            {
                drawingContext.DrawRectangle(RecordingBrush, null, rect);
            }
            else
            {
                drawingContext.DrawRectangle(FadedRecordingBrush, null, rect);
            }
        }
    }

    /// <summary>
    /// Hidden recording bars use the shared hatch brush whatever the camera selection.
    /// </summary>
    private static void DrawHiddenRecordingRects(DrawingContext drawingContext, IReadOnlyList<Rect> hiddenRects)
    {
        foreach (var hiddenRect in hiddenRects)
        {
            if (hiddenRect == Rect.Empty)
            {
                continue;
            }

            drawingContext.DrawRectangle(HiddenHatchBrush, null, hiddenRect);
        }
    }

    /// <summary>
    /// Draws the row's duration events as bars in their filter colour, faded like the recordings
    /// for cameras outside a selection. The pass with drawHidden false draws the visible events,
    /// the pass with true the hidden ones, whose rectangles are collected for the padlocks.
    /// </summary>
    private void DrawDurationEvents(DrawingContext drawingContext, double startY, TimeLineRowModel row,
        TimelinePageViewModel model, bool isCameraSelected, bool isAnyCameraSelected, bool drawHidden,
        List<Rect> hiddenRects)
    {
        foreach (var durationEvent in row.FilteredEvents)
        {
            // Each pass takes only events whose IsHidden matches it, so every event is drawn once
            // across the two calls.
            if (durationEvent.IsHidden != drawHidden || !durationEvent.IsOverlappingRange(drawingAreaStart, drawingAreaEnd))
            {
                continue;
            }

            var rect = GetRectangle(durationEvent.Start, durationEvent.End, startY, RecordingHeight, model);
            if (rect == Rect.Empty)
            {
                continue;
            }

            // Record the position of this EventModel for click hit-testing.
            eventPositions[durationEvent] = rect;
            debugRenderedDurationEventCount++;

            // GetFilteredColor may give null. GetBrush then returns null, and DrawRectangle with
            // no brush and no pen paints nothing, while the event stays hit-testable and counted.
            var color = durationEvent.GetFilteredColor(model.TimelineFilter);
            var brush = isCameraSelected || !isAnyCameraSelected ? GetBrush(color) : GetFadedBrush(color);
            drawingContext.DrawRectangle(brush, null, rect);

            // Only hidden events are queued for a padlock; DrawLockIcon later drops any that are
            // too narrow for one.
            if (drawHidden)
            {
                hiddenRects.Add(rect);
            }
        }
    }

    /// <summary>
    /// Starts from the whole page as a single range, applies every relevant selection to each
    /// remaining range through TimeRange.Except, and replaces the list after each selection.
    /// Whatever remains is painted across the full row height with ExportedExclusionBrush.
    /// RenderTimelineItems calls this only when some event selection exists.
    /// </summary>
    private void DrawExportExclusion(DrawingContext drawingContext, double startY, TimeLineRowModel row,
        TimelinePageViewModel model)
    {
        var relevantSelections = model.GetRelevantSelections(row.Camera);
        List<TimelineHelper.TimeRange> exclusions = [new(model.Start, model.End)];
        foreach (var selection in relevantSelections)
        {
            List<TimelineHelper.TimeRange> newExclusions = [];
            foreach (var range in exclusions)
            {
                newExclusions.AddRange(range.Except(selection.Start, selection.End));
            }

            exclusions = newExclusions;
        }

        foreach (var exclusion in exclusions)
        {
            var rect = GetRectangle(exclusion.Start, exclusion.End, startY, RowHeight, model);
            if (Rect.Empty == rect)
            {
                continue;
            }

            drawingContext.DrawRectangle(ExportedExclusionBrush, null, rect);
        }
    }

    /// <summary>
    /// A null brush means a default badge: the badge background fill with a 1 px BadgeBorderBrush
    /// border. A given brush is drawn without a border. If neither side is rounded, a plain
    /// rectangle is drawn.
    /// </summary>
    private void DrawRoundedRectangle(DrawingContext drawingContext, Brush? brush, RoundedRect roundedRect)
    {
        var fill = brush ?? BadgeDefaultBackgroundBrush;
        Pen? borderPen = null;
        if (brush is null)
        {
            borderPen = new Pen(BadgeBorderBrush, 1);
        }

        if (!roundedRect.IsRightRounded && !roundedRect.IsLeftRounded)
        {
            drawingContext.DrawRectangle(fill, borderPen, roundedRect.Rect);
            return;
        }

        var roundedRectG = CreateRoundedRectangleGeometry(
            roundedRect.Rect, roundedRect.Radius, roundedRect.IsLeftRounded, roundedRect.IsRightRounded
        );
        drawingContext.DrawGeometry(fill, borderPen, roundedRectG);
    }

    /// <summary>
    /// Traces the outline counterclockwise from the top-left: down the left side, along the bottom,
    /// up the right side, and the closed figure returns to the start. Each rounded side replaces
    /// its two corners with quarter arcs of the capped radius. The geometry is frozen so it can be
    /// reused without change tracking.
    /// </summary>
    private static Geometry CreateRoundedRectangleGeometry(
        Rect rect, double radius,
        bool isLeftRounded, bool isRightRounded)
    {
        var streamGeometry = new StreamGeometry();
        using (var ctx = streamGeometry.Open())
        {
            var tl = rect.TopLeft;
            var tr = rect.TopRight;
            var br = rect.BottomRight;
            var bl = rect.BottomLeft;

            // For a 6 px wide rectangle and a radius of 5, the radius becomes 3, so two rounded
            // ends meet in the middle.
            var maxRadius = Math.Min(radius, rect.Width * MaxCornerRadiusFraction);

            if (isLeftRounded)
            {
                ctx.BeginFigure(new Point(tl.X + maxRadius, tl.Y), true, true);
                ctx.ArcTo(new Point(tl.X, tl.Y + maxRadius), new Size(maxRadius, maxRadius), 0, false,
                    SweepDirection.Counterclockwise, true, false);
                ctx.LineTo(new Point(bl.X, bl.Y - maxRadius), true, false);
                ctx.ArcTo(new Point(bl.X + maxRadius, bl.Y), new Size(maxRadius, maxRadius), 0, false,
                    SweepDirection.Counterclockwise, true, false);
            }
            else
            {
                // Square left side: starts at the top-left corner and runs straight down to the
                // bottom-left.
                ctx.BeginFigure(tl, true, true);
                ctx.LineTo(bl, true, false);
            }

            if (isRightRounded)
            {
                ctx.LineTo(new Point(br.X - maxRadius, br.Y), true, false);
                ctx.ArcTo(new Point(br.X, br.Y - maxRadius), new Size(maxRadius, maxRadius), 0, false,
                    SweepDirection.Counterclockwise, true, false);
                ctx.LineTo(new Point(tr.X, tr.Y + maxRadius), true, false);
                ctx.ArcTo(new Point(tr.X - maxRadius, tr.Y), new Size(maxRadius, maxRadius), 0, false,
                    SweepDirection.Counterclockwise, true, false);
            }
            else
            {
                ctx.LineTo(br, true, false);
                ctx.LineTo(tr, true, false);
            }
        }

        streamGeometry.Freeze();

        return streamGeometry;
    }

    /// <summary>
    /// Icons are placed at their time's share of the page width and centred vertically in the row.
    /// Key frames go to DrawKeyFrame. Every other icon gets a hit-test rectangle, but its badge is
    /// skipped if a badge already drawn in this call is centred less than BadgeMergeThreshold away.
    /// Buckets belong to one call, so rows do not suppress each other's badges.
    /// </summary>
    private void DrawIconBadges(DrawingContext drawingContext, double startY, IEnumerable<TimelineIcon> iconBadges, TimelinePageViewModel model)
    {
        var totalHours = (model.End - model.Start).TotalHours;
        var drawnBadgeCentersByBucket = new Dictionary<int, List<double>>();
        foreach (var iconBadge in iconBadges)
        {
            if (iconBadge is KeyFrame keyFrame)
            {
                DrawKeyFrame(keyFrame, drawingContext, startY, model);
                debugRenderedIconCount++;
                continue;
            }

            // The hours elapsed since the page start, divided by the page's total hours, give the
            // fraction of the width.
            var startInSeconds = (iconBadge.Position - model.Start).TotalHours;

            var centerPos = new Point
            {
                X = (startInSeconds / totalHours) * width,
                Y = startY + RowHeight * .5
            };
            // Only the first rectangle recorded for an icon is kept during a render. It is
            // BadgeDiameter wide and RecordingHeight tall from the row top, and it is added even
            // when the badge itself is later suppressed as overlapping.
            if (!iconPositions.ContainsKey(iconBadge))
            {
                var iconPos = new Rect(
                    new Point(centerPos.X - BadgeDiameter * .5, startY),
                    new Size(BadgeDiameter, RecordingHeight)
                );
                iconPositions.Add(iconBadge, iconPos);
            }

            // Buckets are BadgeMergeThreshold wide, so any centre within the threshold lies in
            // this bucket or a neighbour. With the 1 px threshold, centres at 100.3 and 100.9
            // share bucket 100 and differ by 0.6, so the second is skipped. Centres at 100.9 and
            // 101.95 differ by 1.05, so both are drawn.
            var bucketIndex = (int)Math.Floor(centerPos.X / BadgeMergeThreshold);
            if (HasOverlappingBadge(drawnBadgeCentersByBucket, bucketIndex, centerPos.X))
            {
                continue;
            }

            var squareBounds = new Rect(
                new Point(centerPos.X - BadgeDiameter * .5, centerPos.Y - BadgeDiameter * .5),
                new Size(BadgeDiameter, BadgeDiameter)
            );
            var timelineIconImage = GetTimelineIconImage(iconBadge);
            drawingContext.DrawImage(timelineIconImage, squareBounds);
            debugRenderedIconCount++;

            // A centre is recorded only after its badge is drawn, so skipped badges never suppress
            // others.
            if (!drawnBadgeCentersByBucket.TryGetValue(bucketIndex, out var badgeCentersInBucket))
            {
                badgeCentersInBucket = [];
                drawnBadgeCentersByBucket.Add(bucketIndex, badgeCentersInBucket);
            }

            badgeCentersInBucket.Add(centerPos.X);
        }
    }

    /// <summary>
    /// Checks the given bucket and its two neighbours for a drawn centre closer than
    /// BadgeMergeThreshold; the scan stays at three buckets however many badges were drawn.
    /// </summary>
    private static bool HasOverlappingBadge(IReadOnlyDictionary<int, List<double>> drawnBadgeCentersByBucket,
        int badgeBucket, double badgeCenter)
    {
        for (var bucket = badgeBucket - 1; bucket <= badgeBucket + 1; bucket++)
        {
            if (!drawnBadgeCentersByBucket.TryGetValue(bucket, out var badgeCentersInBucket))
            {
                continue;
            }

            if (badgeCentersInBucket.Any(center => Math.Abs(center - badgeCenter) < BadgeMergeThreshold))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the per-render counters; OnRender calls this only after the view model, position and
    /// size checks pass.
    /// </summary>
    private void ResetDebugStatistics()
    {
        debugRenderedIconCount = 0;
        debugRenderedDurationEventCount = 0;
        debugRenderedRecordingCount = 0;
    }

    /// <summary>
    /// Runs at every exit of OnRender. With debug drawing on, it stops the stopwatch started at the
    /// top of OnRender and publishes the elapsed time and counters to the debug properties and the
    /// view model. It then reports the duration to the frame timer.
    /// </summary>
    private void DrawDebugStatistics(DrawingContext context, bool isDebugDrawing)
    {
        if (!isDebugDrawing)
        {
            return;
        }

        renderStopwatch.Stop();
        var duration = renderStopwatch.Elapsed.TotalMilliseconds;
        DebugRenderDuration = duration;
        DebugRenderedIconCount = debugRenderedIconCount;
        DebugRenderedDurationEventCount = debugRenderedDurationEventCount;
        DebugRenderedRecordingCount = debugRenderedRecordingCount;

        if (DataContext is TimelinePageViewModel vm)
        {
            vm.RenderedIconCount = DebugRenderedIconCount;
            vm.RenderedDurationEventCount = DebugRenderedDurationEventCount;
            vm.RenderedRecordingCount = DebugRenderedRecordingCount;
            vm.State?.FrameTimer.NotifyDrawCompleted(duration);
        }
    }

    /// <summary>
    /// Builds each badge once per combination of glyph string and badge brushes, then reuses the
    /// frozen image. The brushes enter the hash as objects, so replacing a brush with a new
    /// instance of the same colour adds a new entry.
    /// </summary>
    private DrawingImage GetTimelineIconImage(TimelineIcon iconBadge)
    {
        // Create hash for caching
        var hash = HashCode.Combine(iconBadge.IconUnicodeString, BadgeDefaultBackgroundBrush, BadgeBorderBrush,
            BadgeDefaultForegroundBrush);

        if (!timelineIconCache.TryGetValue(hash, out var iconImage))
        {
            var drawingGroup = new DrawingGroup();
            // The badge is drawn centred on the origin; DrawImage later fits the image's content
            // bounds into the target square.
            var dc = drawingGroup.Open();

            //Background
            var ellipse = new EllipseGeometry(new Point(0, 0), BadgeDiameter * .5,
                BadgeDiameter * .5
            );
            dc.DrawEllipse(
                BadgeDefaultBackgroundBrush,
                new Pen(BadgeBorderBrush, 1),
                ellipse.Center,
                ellipse.RadiusX,
                ellipse.RadiusY
            );

            //Icon
            var foregroundImage = GetFilledGlyphRun(GetGlyphChar(iconBadge.IconUnicodeString), BadgeIconSize, new Point(0, 0));
            dc.DrawGlyphRun(BadgeDefaultForegroundBrush, foregroundImage);
            // The context must be closed before the group is wrapped in an image and frozen.
            dc.Close();

            iconImage = new DrawingImage(drawingGroup);
            iconImage.Freeze();
            timelineIconCache.Add(hash, iconImage);
        }
        
        return iconImage; 
    }

    /// <summary>
    /// Key frames are drawn as a bare glyph at the computed centre, with no circle, and their hit
    /// rectangle is BadgeIconSize wide. The glyph uses the badge foreground when the key frame is
    /// selected and the unselected key-frame brush otherwise.
    /// </summary>
    private void DrawKeyFrame(KeyFrame keyFrame, DrawingContext drawingContext, double startY, TimelinePageViewModel model)
    {
        //Icon position
        var totalHours = (model.End - model.Start).TotalHours;
        // Duration since Start of all recordings
        var startInSeconds = (keyFrame.Position - model.Start).TotalHours;

        var centerPos = new Point
        {
            X = (startInSeconds / totalHours) * width,
            Y = startY + RowHeight * .5
        };

        if (!iconPositions.ContainsKey(keyFrame))
        {
            var iconPos = new Rect(
                new Point(centerPos.X - BadgeIconSize * .5, startY),
                new Size(BadgeIconSize, RecordingHeight)
            );
            iconPositions.Add(keyFrame, iconPos);
        }
        
        var foregroundImage = GetFilledGlyphRun(GetGlyphChar(keyFrame.IconUnicodeString), BadgeIconSize, centerPos);
        drawingContext.DrawGlyphRun(keyFrame.IsSelected ? BadgeDefaultForegroundBrush : KeyFrameUnselectedForegroundBrush, foregroundImage);
    }

    /// <summary>
    /// Returns one frozen brush per colour, created on first use; a null colour gives null.
    /// </summary>
    private Brush? GetBrush(System.Windows.Media.Color? color)
    {
        if (color == null)
        {
            return null;
        }

        if (eventBrushes.TryGetValue(color.Value, out var brush))
        {
            return brush;
        }

        eventBrushes[color.Value] = new SolidColorBrush(color.Value);
        eventBrushes[color.Value].Freeze();
        return eventBrushes[color.Value];
    }

    /// <summary>
    /// Blends the event colour toward the background: NotSelectedOpacity of the colour plus the
    /// remainder of BackgroundBrush's colour. The original alpha is then restored, since
    /// multiplying a Color scales its alpha too. BackgroundBrush must be a SolidColorBrush, or the
    /// cast throws. Results are cached per source colour.
    /// </summary>
    private Brush? GetFadedBrush(System.Windows.Media.Color? color)
    {
        if (color == null)
        {
            return null;
        }

        if (fadedEventBrushes.TryGetValue(color.Value, out var brush))
        {
            return brush;
        }

        var fadedColor = color.Value * (float)NotSelectedOpacity +
                         ((SolidColorBrush)BackgroundBrush).Color * (1f - (float)NotSelectedOpacity);
        fadedColor.A = color.Value.A;
        fadedEventBrushes[color.Value] = new SolidColorBrush(fadedColor);
        fadedEventBrushes[color.Value].Freeze();
        return fadedEventBrushes[color.Value];
    }

    /// <summary>
    /// Builds an 8 by 8 px tile: a translucent grey square with a diagonal stroke from bottom-left
    /// to top-right. The two short segments at opposite corners continue the neighbouring tiles'
    /// diagonals, so the stripes run unbroken across tile edges. Absolute viewport units keep the
    /// stripe spacing in pixels whatever the size of the filled rectangle.
    /// </summary>
    private static Brush CreateHiddenHatchBrush()
    {
        var drawing = new DrawingGroup();
        drawing.Children.Add(new GeometryDrawing(
            new SolidColorBrush(System.Windows.Media.Color.FromArgb(180, 160, 160, 160)),
            null,
            new RectangleGeometry(new Rect(0, 0, 8, 8))
        ));
        var pen = new Pen(new SolidColorBrush(System.Windows.Media.Color.FromArgb(200, 100, 100, 100)), 1.2);
        var combinedGeometry = new GeometryGroup();
        combinedGeometry.Children.Add(new LineGeometry(new Point(0, 8), new Point(8, 0)));
        combinedGeometry.Children.Add(new LineGeometry(new Point(-2, 2),
            new Point(2, -2)));
        combinedGeometry.Children.Add(new LineGeometry(new Point(6, 10),
            new Point(10, 6)));
        drawing.Children.Add(new GeometryDrawing(null, pen, combinedGeometry));

        var brush = new DrawingBrush(drawing);
        brush.TileMode = TileMode.Tile;
        brush.Viewport = new Rect(0, 0, 8, 8);
        brush.ViewportUnits = BrushMappingMode.Absolute;
        brush.Viewbox = new Rect(0, 0, 8, 8);
        brush.ViewboxUnits = BrushMappingMode.Absolute;
        brush.Freeze();
        return brush;
    }

    // Padlock glyph drawn on top of a hidden segment. PathGeometry coordinates are resolution-independent.
    private static Geometry CreateLockIconGeometry()
    {
        var geometry = Geometry.Parse(
            "F1 M 14.100,7.000 L 7.900,7.000 L 7.900,5.000 C 7.900,3.290 9.290,1.900 11.000,1.900 C 12.710,1.900 14.100,3.290 14.100,5.000 L 14.100,7.000 Z M 11.000,16.000 C 9.900,16.000 9.000,15.100 9.000,14.000 C 9.000,12.900 9.900,12.000 11.000,12.000 C 12.100,12.000 13.000,12.900 13.000,14.000 C 13.000,15.100 12.100,16.000 11.000,16.000 Z M 17.000,7.000 L 16.000,7.000 L 16.000,5.000 C 16.000,2.240 13.760,0.000 11.000,0.000 C 8.240,0.000 6.000,2.240 6.000,6.000 L 6.000,7.000 L 5.000,7.000 C 3.900,7.000 3.000,7.900 3.000,9.000 L 3.000,19.000 C 3.000,20.100 3.900,21.000 5.000,21.000 L 17.000,21.000 C 18.100,21.000 19.000,20.100 19.000,19.000 L 19.000,9.000 C 19.000,7.900 18.100,7.000 17.000,7.000 Z");
        geometry.Freeze();
        return geometry;
    }

    private static Brush CreateLockIconBrush()
    {
        return CreateFrozenBrush(System.Windows.Media.Color.FromArgb(220, 60, 60, 60));
    }

    /// <summary>
    /// Draws a white, grey-outlined circle centred on the rectangle with the padlock scaled into
    /// it. The glyph size is the rectangle's height plus 4, capped at 20, and the circle is 4
    /// larger; rectangles narrower than the circle get no padlock. For a 10 px high bar, the glyph
    /// is 14 px and the circle 18 px, the bar must be at least 18 px wide, and the geometry is
    /// scaled by 14/22.
    /// </summary>
    private static void DrawLockIcon(DrawingContext drawingContext, Rect eventRect)
    {
        const double iconNaturalHeight = 22d;
        var iconDrawSize = Math.Min(eventRect.Height + 4d, 20d);
        var circleDiameter = iconDrawSize + 4d;
        if (eventRect.Width < circleDiameter)
        {
            return;
        }

        var xMid = eventRect.X + eventRect.Width * .5;
        var yMid = eventRect.Y + eventRect.Height * .5;
        var circleRadius = circleDiameter * .5;
        drawingContext.DrawEllipse(LockIconCircleFillBrush, LockIconCirclePen, new Point(xMid, yMid),
            circleRadius, circleRadius);

        var scale = iconDrawSize / iconNaturalHeight;
        var iconOriginX = xMid - iconDrawSize * .5;
        var iconOriginY = yMid - iconDrawSize * .5;

        // Transforms pushed later apply first, so the geometry is scaled and then moved to the
        // origin; the two Pops undo both pushes.
        drawingContext.PushTransform(new TranslateTransform(iconOriginX, iconOriginY));
        drawingContext.PushTransform(new ScaleTransform(scale, scale));
        drawingContext.DrawGeometry(LockIconBrush, null, LockIconGeometry);
        drawingContext.Pop();
        drawingContext.Pop();
    }

    /// <summary>
    /// Freezing lets the static brushes and pens built here be shared by every instance.
    /// </summary>
    private static Brush CreateFrozenBrush(System.Windows.Media.Color color)
    {
        var brush = new SolidColorBrush(color);
        brush.Freeze();
        return brush;
    }

    private static Pen CreateFrozenPen(System.Windows.Media.Color color, double thickness)
    {
        var pen = new Pen(new SolidColorBrush(color), thickness);
        pen.Freeze();
        return pen;
    }

    /// <summary>
    /// Time covered by MinimumEventRecordingWidth pixels; recordings separated by less than this
    /// are merged by GetRecordingRects. With 0.01 h per pixel and a minimum width of 2 px, the
    /// threshold is 72 seconds.
    /// </summary>
    private TimeSpan GetMergeThreshold()
    {
        return TimeSpan.FromHours(pixelDurationInHours * MinimumEventRecordingWidth);
    }

    /// <summary>
    /// Maps a time span to a bar in the row. X is the start's offset as a share of the page's
    /// hours, times width. The bar's width is the duration's share of the page width, with a floor
    /// of MinimumEventRecordingWidth, and the bar is centred vertically in RowHeight. On a 24 hour
    /// page 2400 px wide, 10:00 to 10:30 gives X 1000 and width 50. A non-positive width is logged
    /// and returns Rect.Empty, which every caller skips.
    /// </summary>
    private Rect GetRectangle(DateTime? start, DateTime? end, double startY, double height,
        TimelinePageViewModel model)
    {
        Size dimensions = new();
        Point drawPosition = new();
        var modelDurationEnd = model.End;
        // When EndOfEvents comes before the page end, the end is resolved against it instead of
        // model.End; the start is resolved against model.Start.
        if (model.EndOfEvents is { } ee && ee < model.End)
        {
            modelDurationEnd = ee;
        }

        var eventEnd = GetEventEndTime(end, modelDurationEnd);
        var eventStart = GetEventStartTime(start, model.Start);
        var totalHour = (model.End - model.Start).TotalHours;
        var eventTotalHour = (eventEnd - eventStart).TotalHours;

        var w = (eventTotalHour / totalHour) * width;
        if (w <= 0)
        {
            Log.Trace(Txt.I($"Unexpected times - ",
                            $"Start: {start?.ToString("O", CultureInfo.InvariantCulture) ?? "null"}, ",
                            $"End: {end?.ToString("O", CultureInfo.InvariantCulture) ?? "null"}, ",
                            $"RealStart: {eventStart.ToString("O", CultureInfo.InvariantCulture)}, ",
                            $"RealEnd: {eventEnd.ToString("O", CultureInfo.InvariantCulture)}, ",
                            $"Model.Start: {model.Start.ToString("O", CultureInfo.InvariantCulture)}, ",
                            $"Model.End: {model.End.ToString("O", CultureInfo.InvariantCulture)}, ",
                            $"Model.EndOfEvents: ",
                            $"{model.EndOfEvents?.ToString("O", CultureInfo.InvariantCulture) ?? "null"}, ",
                            $"totalHour: {totalHour}, ",
                            $"eventTotalHour: {eventTotalHour}, ",
                            $"width: {width}, ",
                            $"w: {w}"));
            return Rect.Empty;
        }

        dimensions.Width = Math.Max(w, MinimumEventRecordingWidth);
        dimensions.Height = height;
        var totalWidth = RowHeight;
        drawPosition.X = (((eventStart - model.Start).TotalHours) / totalHour) * width;
        // For a bar as tall as the row, as in DrawExportExclusion, this vertical offset is zero.
        drawPosition.Y = startY + (totalWidth - dimensions.Height) / 2d;
        return new Rect(drawPosition, dimensions);
    }
}
