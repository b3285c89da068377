/*
 * Draws the background of a timeline page: time labels along the title strip and vertical grid
 * lines across the camera rows, for a TimelinePageViewModel taken from DataContext.
 * MeasureOverride sizes the page from the camera count and zoom factor and caches width and
 * height, which OnRender and the drawing helpers then use to map times to x positions. OnRender
 * works out a padded drawing area around TimelinePosition, and OnTimelineChanged invalidates the
 * visual only once the visible window leaves that area. The zoom factor selects the step between
 * ticks and which ticks get labels or heavier pens; the finer steps draw only inside the drawing
 * area, while the coarser ones walk the whole model range.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Recordings.Export.Private;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
    /// <summary>
    /// Renders directly in OnRender with no child elements; its layout state lives in the fields
    /// filled by MeasureOverride and OnRender.
    /// </summary>
    internal class TimelineBackgroundPageView : FrameworkElement
    {
        static TimelineBackgroundPageView()
        {
            // Points the default style key at this type, so a theme style targeting
            // TimelineBackgroundPageView is the one applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineBackgroundPageView), new FrameworkPropertyMetadata(typeof(TimelineBackgroundPageView)));
        }

        /// <summary>
        /// This and TimelineSize both route changes to OnTimelineChanged, which decides whether a
        /// redraw is needed; the default is DateTime.UtcNow as read when the static fields
        /// initialise.
        /// </summary>
        public static readonly DependencyProperty TimelinePositionProperty = DependencyProperty.Register(
            "TimelinePosition",
            typeof(DateTime?),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(DateTime.UtcNow, OnTimelineChanged));

        /// <summary>
        /// Divided by the measured width, so it is taken in the same units; the ratio sets the
        /// half-span of time shown either side of TimelinePosition.
        /// </summary>
        public static readonly DependencyProperty TimelineSizeProperty = DependencyProperty.Register(
            "TimelineSize",
            typeof(int?),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(1000, OnTimelineChanged));

        /// <summary>
        /// The four font brushes are registered without AffectsRender, so changing one of them does
        /// not by itself re-render; they are read during the next OnRender.
        /// </summary>
        public static readonly DependencyProperty DateFontBrushProperty = DependencyProperty.Register(
            nameof(DateFontBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty FutureDateFontBrushProperty = DependencyProperty.Register(
            nameof(FutureDateFontBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty TimeFontBrushProperty = DependencyProperty.Register(
            nameof(TimeFontBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty FutureTimeFontBrushProperty = DependencyProperty.Register(
            nameof(FutureTimeFontBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// The line brushes carry AffectsRender, so setting any of them redraws the page; this one
        /// colours both the date pen and the main pen in their non-future variants.
        /// </summary>
        public static readonly DependencyProperty HourLineBrushProperty = DependencyProperty.Register(
            nameof(HourLineBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MinuteLineBrushProperty = DependencyProperty.Register(
            nameof(MinuteLineBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Future counterpart for the date and main pens, used when TimelineHelper.GetPen is handed
        /// the future variant.
        /// </summary>
        public static readonly DependencyProperty FutureHourLineBrushProperty = DependencyProperty.Register(
            nameof(FutureHourLineBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty FutureMinuteLineBrushProperty = DependencyProperty.Register(
            nameof(FutureMinuteLineBrush),
            typeof(Brush),
            typeof(TimelineBackgroundPageView),
            new FrameworkPropertyMetadata(Brushes.HotPink, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush DateFontBrush
        {
            get => (Brush)GetValue(DateFontBrushProperty);
            set => SetValue(DateFontBrushProperty, value);
        }

        public Brush FutureDateFontBrush
        {
            get => (Brush)GetValue(FutureDateFontBrushProperty);
            set => SetValue(FutureDateFontBrushProperty, value);
        }

        public Brush TimeFontBrush
        {
            get => (Brush)GetValue(TimeFontBrushProperty);
            set => SetValue(TimeFontBrushProperty, value);
        }

        public Brush FutureTimeFontBrush
        {
            get => (Brush)GetValue(FutureTimeFontBrushProperty);
            set => SetValue(FutureTimeFontBrushProperty, value);
        }

        public Brush HourLineBrush
        {
            get => (Brush)GetValue(HourLineBrushProperty);
            set => SetValue(HourLineBrushProperty, value);
        }

        public Brush MinuteLineBrush
        {
            get => (Brush)GetValue(MinuteLineBrushProperty);
            set => SetValue(MinuteLineBrushProperty, value);
        }

        public Brush FutureHourLineBrush
        {
            get => (Brush)GetValue(FutureHourLineBrushProperty);
            set => SetValue(FutureHourLineBrushProperty, value);
        }

        public Brush FutureMinuteLineBrush
        {
            get => (Brush)GetValue(FutureMinuteLineBrushProperty);
            set => SetValue(FutureMinuteLineBrushProperty, value);
        }

        public DateTime? TimelinePosition
        {
            get => (DateTime?)GetValue(TimelinePositionProperty);
            set => SetValue(TimelinePositionProperty, value);
        }

        public int? TimelineSize
        {
            get => (int?)GetValue(TimelineSizeProperty);
            set => SetValue(TimelineSizeProperty, value);
        }

        /// <summary>
        /// The font settings and sizes below are plain CLR properties, not dependency properties,
        /// so changing them does not invalidate the visual.
        /// </summary>
        public FontStyle DateFontStyle { get; set; }
        public FontFamily DateFontFamily { get; set; }
        public FontWeight DateFontWeight { get; set; }
        public FontStretch DateFontStretch { get; set; }

        public FontStyle TimeFontStyle { get; set; }
        public FontFamily TimeFontFamily { get; set; }
        public FontWeight TimeFontWeight { get; set; }
        public FontStretch TimeFontStretch { get; set; }

        public int DateFontSize { get; set; }

        public int TimeFontSize { get; set; }

        /// <summary>
        /// Pen thickness of main and minor grid lines.
        /// </summary>
        public int LineSize { get; set; }

        /// <summary>
        /// Pen thickness of lines that fall on local midnight.
        /// </summary>
        public int DateLineSize { get; set; }

        /// <summary>
        /// Multiplied by the half-span and doubled, this is the time added on each side of the
        /// visible window to form the drawing area; 0 makes the drawing area exactly the visible
        /// window.
        /// </summary>
        public double RelativePadding { get; set; }

        /// <summary>
        /// When true, OnRender also paints the position line, the drawing area, the visible window
        /// and the model range for inspection.
        /// </summary>
        public bool DebugDraw { get; set; }

        /// <summary>
        /// Measured page size, written by MeasureOverride and read while rendering; width stays 0
        /// until a successful measure, which OnTimelineChanged checks.
        /// </summary>
        private double height;
        private double width;
        /// <summary>
        /// Padded and limited window last computed by OnRender; the partial draw methods emit ticks
        /// only inside it, and OnTimelineChanged compares new windows against it.
        /// </summary>
        private DateTime drawingAreaStart;
        private DateTime drawingAreaEnd;

        protected override Size MeasureOverride(Size availableSize)
        {
            try
            {
                // Without a page view model the base measure is returned and the cached size keeps
                // its previous values.
                var vm = DataContext as TimelinePageViewModel;
                if (vm == null)
                    return base.MeasureOverride(availableSize);

                // Example: with 3 cameras the height is the title height plus three row heights
                // plus the bottom margin.
                height = TimelineHelper.ActualTitleHeight;
                height += vm.State.Cameras.Count() * TimelineHelper.RowHeight;
                height += TimelineHelper.PageBottomMargin;

                // Width grows linearly with zoom, so zoom 2 doubles the page width.
                width = TimelineHelper.PageWidth * vm.State.ZoomFactor;

                return new Size(width, height);
            }
            catch (NullReferenceException nre)
            {
                // Failures while reading the view model state are logged and measured as
                // Size.Empty instead of propagating out of layout.
                Log.Warn($"Measure override failed: {nre}");
                return Size.Empty;
            }
            catch (ArgumentOutOfRangeException aore)
            {
                Log.Warn($"Measure override failed: {aore}");
                return Size.Empty;
            }
        }

        protected override void OnRender(DrawingContext context)
        {
            base.OnRender(context);

            var model = DataContext as TimelinePageViewModel;
            // Nothing is drawn until the view model and both timeline properties have values.
            if (model == null || !TimelinePosition.HasValue || !TimelineSize.HasValue)
                return;

            // Half of the visible time window: TimelineSize / width is the visible fraction of the
            // page, scaled by HourRange hours and halved. Example: size 500 and width 2000 give
            // 0.125 * HourRange hours on each side of TimelinePosition.
            var span = TimeSpan.FromHours(TimelineSize.Value / width * TimelineHelper.HourRange * 0.5);
            var start = TimelinePosition.Value - span;
            var end = TimelinePosition.Value + span;

            // The visible window is widened by span * RelativePadding * 2 on each side, then
            // limited with model.Start and model.End as the bounds. Example: a 1 hour span with
            // padding 0.25 moves the start back 30 minutes.
            drawingAreaStart = ExportHelper.Clamped(start.AddTicks((long)(span.Ticks * -RelativePadding * 2.0)), model.Start, model.End);
            drawingAreaEnd = ExportHelper.Clamped(end.AddTicks((long)(span.Ticks * RelativePadding * 2.0)), model.Start, model.End);

            //Debug Draw
            if (DebugDraw)
            {
                // Debug overlay: a red line at TimelinePosition, the green padded drawing area,
                // the coral unpadded window and a pink outline of the full model range.
                var totalHours = (model.End - model.Start).TotalHours;
                var x = (TimelinePosition.Value - model.Start).TotalHours / totalHours * width;

                context.DrawLine(new Pen(Brushes.Red, 1.0), new Point { X = x, Y = 0.0 }, new Point { X = x, Y = height });
                context.DrawRectangle(Brushes.PaleGreen, null, GetRectangle(drawingAreaStart, drawingAreaEnd, -2.0, height + 4.0, model));
                context.DrawRectangle(Brushes.LightCoral, null, GetRectangle(
                    ExportHelper.Clamped(start, model.Start, model.End),
                    ExportHelper.Clamped(end, model.Start, model.End),
                    -2.0, height + 4.0, model));
                context.DrawRectangle(Brushes.Transparent, new Pen(Brushes.HotPink, 1.0), GetRectangle(model.Start, model.End, -2.0, height + 4.0, model));
            }

            // Drawing the background after the overlay puts labels and grid lines on top of it.
            RenderBackground(context, model);
        }

        /// <summary>
        /// Static callback shared by TimelinePosition and TimelineSize; it forwards to the instance
        /// method when the sender is this type.
        /// </summary>
        private static void OnTimelineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as TimelineBackgroundPageView)?.OnTimelineChanged();

        private void OnTimelineChanged()
        {
            var model = DataContext as TimelinePageViewModel;
            // A width of 0 means no measure has run yet, and dividing by it below would not give a
            // usable span.
            if (model == null || !TimelinePosition.HasValue || !TimelineSize.HasValue || width <= 0)
                return;

            // Same half-span as OnRender, but the window here is limited without padding.
            var span = TimeSpan.FromHours(TimelineSize.Value / width * TimelineHelper.HourRange * 0.5);
            var start = ExportHelper.Clamped(TimelinePosition.Value - span, model.Start, model.End);
            var end = ExportHelper.Clamped(TimelinePosition.Value + span, model.Start, model.End);

            // Redraws only when the visible window reaches outside the padded area last drawn, so
            // scrolling within the padding costs no render.
            if (drawingAreaStart > start || drawingAreaEnd < end)
                InvalidateVisual();
        }


        private void RenderBackground(DrawingContext context, TimelinePageViewModel model)
        {
            // In right-to-left layout the labels are drawn under a horizontal mirror, which
            // DrawText counters by negating x; the grid lines are drawn after Pop, outside that
            // mirror.
            if (FlowDirection == FlowDirection.RightToLeft)
                context.PushTransform(new ScaleTransform(-1.0, 1.0));

            DrawDateTime(context, model);

            if (FlowDirection == FlowDirection.RightToLeft)
                context.Pop();

            DrawDateLine(context, model);
        }

        private void DrawDateTime(DrawingContext context, TimelinePageViewModel model)
        {
            // Zoom thresholds pick the tick step and which ticks get a label: below 40, hourly
            // steps over the whole range; from 40 up, minute or second steps only inside the
            // drawing area. Example: zoom 50 steps by 30 minutes and labels only full hours.
            var zoom = model.State.ZoomFactor;

            // At the lowest zoom only local midnight on even days of the year is labelled, so
            // every other day gets a date.
            if (zoom < 2)
                DrawTime(context, model, TimeSpan.FromHours(1.0), time => time.DayOfYear % 2 == 0 && time.Hour == 0);
            else if (zoom < 4)
                DrawTime(context, model, TimeSpan.FromHours(1.0), time => time.Hour == 0);
            else if (zoom < 8)
                DrawTime(context, model, TimeSpan.FromHours(1.0), time => time.Hour % 6 == 0);
            else if (zoom < 40)
                DrawTime(context, model, TimeSpan.FromHours(1.0), time => time.Hour % 3 == 0);
            else if (zoom < 80)
                DrawPartialTime(context, model, TimeSpan.FromMinutes(30.0), time => time.Minute == 0);
            else if (zoom < 300)
                DrawPartialTime(context, model, TimeSpan.FromMinutes(10.0), time => time.Minute % 30 == 0);
            else if (zoom < 800)
                DrawPartialTime(context, model, TimeSpan.FromMinutes(5.0), time => time.Minute % 10 == 0);
            else if (zoom < 1400)
                DrawPartialTime(context, model, TimeSpan.FromMinutes(1.0), time => time.Minute % 5 == 0);
            else if (zoom < 6000)
                DrawPartialTime(context, model, TimeSpan.FromSeconds(30), time => time.Second == 0);
            else
                DrawPartialTime(context, model, TimeSpan.FromSeconds(10), time => time.Second == 0);
        }

        private void DrawPartialTime(DrawingContext context, TimelinePageViewModel model, TimeSpan lineInterval, Func<DateTime, bool> isLineFunc = null)
        {
            // Share of the model range that one step covers; multiplied by width it gives the
            // pixel gap between ticks. An equal Start and End divides by zero ticks and yields
            // infinity, so the guard below also returns.
            var intervalRatio = (double)lineInterval.Ticks / (model.End - model.Start).Ticks;
            if (intervalRatio > 1.0/* May we are not on timeline page, maybe on export page*/)
                return;

            var miniLineWidth = width * intervalRatio;

            // Long division counts whole steps from model.Start to the floored drawing-area start
            // before scaling to pixels. Example: 90 minutes at a 30 minute step gives 3 *
            // miniLineWidth.
            var posX = (TimelineHelper.Floor(drawingAreaStart, lineInterval) - model.Start).Ticks / lineInterval.Ticks * miniLineWidth;

            // Runs from TimelineHelper.Floor of the drawing-area start up to, but not including,
            // TimelineHelper.Ceil of its end.
            for (var time = TimelineHelper.Floor(drawingAreaStart, lineInterval); time < TimelineHelper.Ceil(drawingAreaEnd, lineInterval); time += lineInterval)
            {
                // Predicates and label text see local time, so labels follow local hours and local
                // midnight.
                var localTime = time.ToLocalTime();
                if ((isLineFunc != null && !isLineFunc(localTime)))
                {
                    // Skipped ticks still advance posX so that later ticks keep their positions.
                    posX += miniLineWidth;
                    continue;
                }

                DrawText(context, localTime, posX, model);
                posX += miniLineWidth;
            }
        }

        private void DrawTime(DrawingContext context, TimelinePageViewModel model, TimeSpan lineInterval, Func<DateTime, bool> isLineFunc = null)
        {
            var intervalRatio = (double)lineInterval.Ticks / (model.End - model.Start).Ticks;
            if (intervalRatio > 1.0/* May we are not on timeline page, maybe on export page*/)
                return;

            var miniLineWidth = width * intervalRatio;

            var posX = 0d; // At first of timeline it is current HourLine

            // Walks the entire model range from model.Start regardless of the drawing area, so x
            // starts at 0 and grows by one step per iteration.
            for (var time = model.Start; time < model.End; time += lineInterval)
            {
                var localTime = time.ToLocalTime();
                if ((isLineFunc != null && !isLineFunc(localTime)))
                {
                    posX += miniLineWidth;
                    continue;
                }

                DrawText(context, localTime, posX, model);
                posX += miniLineWidth;
            }
        }

        private void DrawText(DrawingContext context, DateTime time, double posX, TimelinePageViewModel model)
        {
            FormattedText formattedText;

            // Local midnight gets the short date text in the date font; any other tick gets the
            // short time text in the time font.
            if (time.Hour == 0 && time.Minute == 0 && time.Second == 0) // ** Day Date
            {
                var typeface = new Typeface(DateFontFamily, DateFontStyle, DateFontWeight, DateFontStretch);


                // TimelineHelper.GetBrush receives the model, the tick time and both the future
                // and normal brush, and returns the one used for the text.
                formattedText = new FormattedText(time.ToShortDateString(), CultureInfo.InvariantCulture, FlowDirection, typeface, DateFontSize,
                    TimelineHelper.GetBrush(model, time, FutureDateFontBrush, DateFontBrush));
            }
            else // ** Hour Date
            {
                var typeface = new Typeface(TimeFontFamily, TimeFontStyle, TimeFontWeight, TimeFontStretch);

                formattedText = new FormattedText(time.ToShortTimeString(), CultureInfo.InvariantCulture, FlowDirection, typeface, TimeFontSize,
                    TimelineHelper.GetBrush(model, time, FutureTimeFontBrush, TimeFontBrush));
            }

            // Centres the text horizontally on posX and vertically within TitleHeight.
            var textX = posX - formattedText.WidthIncludingTrailingWhitespace / 2;
            var textY = TimelineHelper.TitleHeight / 2 - formattedText.Height / 2;

            // Under the mirror pushed in RenderBackground, drawing at -textX places the text at
            // textX on screen.
            if (FlowDirection == FlowDirection.RightToLeft)
                context.DrawText(formattedText, new Point(-textX, textY));
            else
                context.DrawText(formattedText, new Point(textX, textY));
        }

        private void DrawDateLine(DrawingContext context, TimelinePageViewModel model)
        {
            // Uses the same zoom thresholds as DrawDateTime plus a split at 3; isLineFunc filters
            // which ticks get a line and isMainFunc marks the heavier ones. Example: zoom 5 steps
            // hourly, draws every third hour and uses the main pen on every sixth.
            var zoom = model.State.ZoomFactor;

            if (zoom < 2)
                DrawLine(context, model
                    , TimeSpan.FromHours(1.0)
                    , time => time.DayOfYear % 2 == 0 && time.Hour == 0
                    , time => time.Hour == 0);
            else if (zoom < 3)
                DrawLine(context, model
                    , TimeSpan.FromHours(1.0)
                    , time => time.Hour == 0
                    , time => time.Hour == 0);
            else if (zoom < 4)
                DrawLine(context, model
                    , TimeSpan.FromHours(1.0)
                    , time => time.Hour == 0
                    , time => time.Hour % 6 == 0);
            else if (zoom < 8)
                DrawLine(context, model
                    , TimeSpan.FromHours(1.0)
                    , time => time.Hour % 6 == 0
                    , time => time.Hour % 3 == 0);
            else if (zoom < 40)
                DrawLine(context, model
                    , TimeSpan.FromHours(1.0)
                    , time => time.Hour % 3 == 0
                    , time => time.Minute == 0);
            else if (zoom < 80)
                DrawPartialLine(context, model
                    , TimeSpan.FromMinutes(30.0)
                    , time => time.Minute == 0
                    , time => time.Minute % 30 == 0);
            else if (zoom < 300)
                DrawPartialLine(context, model
                    , TimeSpan.FromMinutes(10.0)
                    , time => time.Minute % 30 == 0
                    , time => time.Minute % 10 == 0);
            else if (zoom < 800)
                DrawPartialLine(context, model
                    , TimeSpan.FromMinutes(5.0)
                    , time => time.Minute % 10 == 0
                    , time => time.Minute % 5 == 0);
            else if (zoom < 1400)
                DrawPartialLine(context, model
                    , TimeSpan.FromMinutes(1.0)
                    , time => time.Minute % 5 == 0
                    , time => time.Minute % 1 == 0);
            else if (zoom < 6000)
                DrawPartialLine(context, model
                    , TimeSpan.FromSeconds(30)
                    , time => time.Second == 0
                    , time => time.Second % 30 == 0);
            else
                DrawPartialLine(context, model
                    , TimeSpan.FromSeconds(10)
                    , time => time.Second == 0
                    , time => time.Second % 10 == 0);
        }

        private void DrawPartialLine(DrawingContext context, TimelinePageViewModel model, TimeSpan lineInterval
            , Func<DateTime, bool> isMainFunc
            , Func<DateTime, bool> isLineFunc = null)
        {
            // The pens are built and frozen once per call, then shared by every line drawn in the
            // loop.
            var dateLinePen = new Pen(HourLineBrush, DateLineSize);
            var hourLinePen = new Pen(HourLineBrush, LineSize);
            var minLinePen = new Pen(MinuteLineBrush, LineSize);

            var futureDateLinePen = new Pen(FutureHourLineBrush, DateLineSize);
            var futureHourLinePen = new Pen(FutureHourLineBrush, LineSize);
            var futureMinLinePen = new Pen(FutureMinuteLineBrush, LineSize);

            dateLinePen.Freeze();
            hourLinePen.Freeze();
            minLinePen.Freeze();

            futureDateLinePen.Freeze();
            futureHourLinePen.Freeze();
            futureMinLinePen.Freeze();

            var intervalRatio = (double)lineInterval.Ticks / (model.End - model.Start).Ticks;
            if (intervalRatio > 1.0/* May we are not on timeline page, maybe on export page*/)
                return;

            var miniLineWidth = width * intervalRatio;

            var posX = (TimelineHelper.Floor(drawingAreaStart, lineInterval) - model.Start).Ticks / lineInterval.Ticks * miniLineWidth;

            for (var time = TimelineHelper.Floor(drawingAreaStart, lineInterval); time < TimelineHelper.Ceil(drawingAreaEnd, lineInterval); time += lineInterval)
            {
                var localTime = time.ToLocalTime();
                // Skipped ticks still advance posX so that later lines stay aligned with their
                // times.
                if ((isLineFunc != null && !isLineFunc(localTime)))
                {
                    posX += miniLineWidth;
                    continue;
                }

                Pen pen;
                // Local midnight always gets the date pen regardless of isMainFunc; GetPen
                // receives the unconverted loop time, not the local one.
                if (localTime.Hour == 0 && localTime.Minute == 0 && localTime.Second == 0)
                    pen = TimelineHelper.GetPen(model, time, futureDateLinePen, dateLinePen);
                else if (isMainFunc(localTime))
                    pen = TimelineHelper.GetPen(model, time, futureHourLinePen, hourLinePen);
                else
                    pen = TimelineHelper.GetPen(model, time, futureMinLinePen, minLinePen);

                // Each line spans from below the title strip to above the bottom margin, which is
                // the height of the camera rows.
                var start = new Point { X = posX, Y = TimelineHelper.ActualTitleHeight };
                var end = new Point { X = posX, Y = height - TimelineHelper.PageBottomMargin };
                context.DrawLine(pen, start, end);
                posX += miniLineWidth;
            }
        }

        /// <summary>
        /// Same pen choice as DrawPartialLine, but it walks the whole model range from x = 0, like
        /// DrawTime.
        /// </summary>
        private void DrawLine(DrawingContext context, TimelinePageViewModel model, TimeSpan lineInterval
            , Func<DateTime, bool> isMainFunc
            , Func<DateTime, bool> isLineFunc = null)
        {
            var dateLinePen = new Pen(HourLineBrush, DateLineSize);
            var hourLinePen = new Pen(HourLineBrush, LineSize);
            var minLinePen = new Pen(MinuteLineBrush, LineSize);

            var futureDateLinePen = new Pen(FutureHourLineBrush, DateLineSize);
            var futureHourLinePen = new Pen(FutureHourLineBrush, LineSize);
            var futureMinLinePen = new Pen(FutureMinuteLineBrush, LineSize);

            dateLinePen.Freeze();
            hourLinePen.Freeze();
            minLinePen.Freeze();

            futureDateLinePen.Freeze();
            futureHourLinePen.Freeze();
            futureMinLinePen.Freeze();

            var intervalRatio = (double)lineInterval.Ticks / (model.End - model.Start).Ticks;
            if (intervalRatio > 1.0/* May we are not on timeline page, maybe on export page*/)
                return;

            var miniLineWidth = width * intervalRatio;

            var posX = 0d; // At first of timeline it is current HourLine

            for (var time = model.Start; time < model.End; time += lineInterval)
            {
                var localTime = time.ToLocalTime();
                if ((isLineFunc != null && !isLineFunc(localTime)))
                {
                    posX += miniLineWidth;
                    continue;
                }

                Pen pen;
                if (localTime.Hour == 0 && localTime.Minute == 0 && localTime.Second == 0)
                    pen = TimelineHelper.GetPen(model, time, futureDateLinePen, dateLinePen);
                else if (isMainFunc(localTime))
                    pen = TimelineHelper.GetPen(model, time, futureHourLinePen, hourLinePen);
                else
                    pen = TimelineHelper.GetPen(model, time, futureMinLinePen, minLinePen);

                var start = new Point { X = posX, Y = TimelineHelper.ActualTitleHeight };
                var end = new Point { X = posX, Y = height - TimelineHelper.PageBottomMargin };
                context.DrawLine(pen, start, end);
                posX += miniLineWidth;
            }
        }

        private Rect GetRectangle(DateTime start, DateTime end, double startY, double height, TimelinePageViewModel model)
        {
            var size = new Size();
            var point = new Point();

            var totalHours = (model.End - model.Start).TotalHours;
            // Times map linearly onto width across the model range. Example: a 24 hour range at
            // width 2400, with start 6 hours and end 12 hours after model.Start, gives x 600 and a
            // width of 600.
            var x = (end - start).TotalHours / totalHours * width;

            size.Width = x;
            size.Height = height;

            point.X = (start - model.Start).TotalHours / totalHours * width;
            point.Y = startY;

            return new Rect { Size = size, Location = point };
        }
    }
}
