using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
    /// <summary>
    /// Find timeline frameworkelement, used by TimelinePageView
    /// </summary>
    internal class TimelineHeaderPageView : FrameworkElement
    {
        /// <summary>
        /// Date font brush dependency property
        /// </summary>
        public static readonly DependencyProperty DateFontBrushProperty =
            DependencyProperty.Register(nameof(DateFontBrush), 
                                        typeof(Brush), 
                                        typeof(TimelineHeaderPageView),
                                        new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Future date font brush dependency property
        /// </summary>
        public static readonly DependencyProperty FutureDateFontBrushProperty =
            DependencyProperty.Register(nameof(FutureDateFontBrush), 
                                        typeof(Brush), 
                                        typeof(TimelineHeaderPageView),
                                        new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Time font brush dependency property
        /// </summary>
        public static readonly DependencyProperty TimeFontBrushProperty =
            DependencyProperty.Register(nameof(TimeFontBrush), 
                                        typeof(Brush), 
                                        typeof(TimelineHeaderPageView), 
                                        new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Future Time font brush dependency property
        /// </summary>
        public static readonly DependencyProperty FutureTimeFontBrushProperty =
            DependencyProperty.Register(nameof(FutureTimeFontBrush), 
                                        typeof(Brush), 
                                        typeof(TimelineHeaderPageView),
                                        new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Set only when MeasureOverride runs with a model. DrawTime reads it, so rendering before
        /// such a measure lays out all labels from a width of zero.
        /// </summary>
        private double height;
        private double width;

        /// <summary>
        /// Initializes static members of the <see cref="TimelineHeaderPageView"/> class
        /// </summary>
        static TimelineHeaderPageView()
        {
            // Points the default style key at this type so the theme style for it is applied.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(TimelineHeaderPageView),
                new FrameworkPropertyMetadata(typeof(TimelineHeaderPageView)));
        }

        /// <summary>
        /// Gets or sets Date font brush
        /// </summary>
        public Brush DateFontBrush
        {
            get => (Brush)GetValue(DateFontBrushProperty);
            set => SetValue(DateFontBrushProperty, value);
        }

        /// <summary>
        /// Gets or sets Future date font brush
        /// </summary>
        public Brush FutureDateFontBrush
        {
            get => (Brush)GetValue(FutureDateFontBrushProperty);
            set => SetValue(FutureDateFontBrushProperty, value);
        }

        /// <summary>
        /// Gets or sets Time font brush
        /// </summary>
        public Brush TimeFontBrush
        {
            get => (Brush)GetValue(TimeFontBrushProperty);
            set => SetValue(TimeFontBrushProperty, value);
        }

        /// <summary>
        /// Gets or sets future time font brush
        /// </summary>
        public Brush FutureTimeFontBrush
        {
            get => (Brush)GetValue(FutureTimeFontBrushProperty);
            set => SetValue(FutureTimeFontBrushProperty, value);
        }

        /// <summary>
        /// Gets or sets date font stype
        /// </summary>
        public FontStyle DateFontStyle { get; set; }

        /// <summary>
        /// Gets or sets date font family
        /// </summary>
        public FontFamily DateFontFamily { get; set; }

        /// <summary>
        /// Gets or sets date font weight
        /// </summary>
        public FontWeight DateFontWeight { get; set; }

        /// <summary>
        /// Gets or sets date font stretch
        /// </summary>
        public FontStretch DateFontStretch { get; set; }

        /// <summary>
        /// Gets or sets time font style
        /// </summary>
        public FontStyle TimeFontStyle { get; set; }

        /// <summary>
        /// Gets or sets time font family
        /// </summary>
        public FontFamily TimeFontFamily { get; set; }

        /// <summary>
        /// Gets or sets time font weight
        /// </summary>
        public FontWeight TimeFontWeight { get; set; }

        /// <summary>
        /// Gets or sets time font stretch
        /// </summary>
        public FontStretch TimeFontStretch { get; set; }

        /// <summary>
        /// Gets or sets date font size
        /// </summary>
        public int DateFontSize { get; set; }

        /// <summary>
        /// Gets or sets time font size
        /// </summary>
        public int TimeFontSize { get; set; }

        /// <inheritdoc />
        protected override Size MeasureOverride(Size availableSize)
        {
            // Without a TimelinePageViewModel the base measure is used, and both exception types
            // are logged and swallowed so layout continues.
            if (!(DataContext is TimelinePageViewModel model))
            {
                try
                {
                    return base.MeasureOverride(availableSize);    
                }
                catch (NullReferenceException e)
                {
                    Log.Warn($"Measure override failed: {e}");
                    return Size.Empty;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    Log.Warn($"Measure override failed: {e}");
                    return Size.Empty;
				}
            }

            // The width scales linearly with zoom, so a ZoomFactor of 4 gives four times
            // PageWidth. The height leaves room for the title margin below the labels.
            height = TimelineHelper.TitleHeight + TimelineHelper.TitleMargin;
            width = TimelineHelper.PageWidth * model.State.ZoomFactor;
            return new Size(width, height);
        }

        /// <inheritdoc />
        protected override void OnRender(DrawingContext context)
        {
            base.OnRender(context);

            if (!(DataContext is TimelinePageViewModel model))
            {
                return;
            }

            // Mirrors the x telvonex for right-to-left. The push and the Pop below must use the same
            // condition to stay balanced.
            if (FlowDirection is FlowDirection.RightToLeft)
            {
                context.PushTransform(new ScaleTransform(-1, 1));
            }

            DrawDateTime(context, model);

            if (FlowDirection is FlowDirection.RightToLeft)
            {
                context.Pop();
            }
        }

        /// <summary>
        /// Draws the Date time
        /// </summary>
        /// <param name="context"> context parameter </param>
        /// <param name="model"> time line page view model</param>
        private void DrawDateTime(DrawingContext context, TimelinePageViewModel model)
        {
            // Each zoom band pairs a slot interval with a label filter. At zoom 100, for example,
            // there are 30-minute slots and each is labelled. Below 2, hourly slots are labelled
            // only at midnight on even days of the year.
            int zoom = model.State.ZoomFactor;
            if (zoom < 2)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromHours(1),
                         time => time.DayOfYear % 2 == 0 &&
                                 time.Hour == 0);
            }
            else if (zoom >= 2 && zoom < 4)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromHours(1),
                         time => time.Hour == 0);
            }
            else if (zoom >= 4 && zoom < 8)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromHours(1),
                         time => time.Hour % 6 == 0);
            }
            else if (zoom >= 8 && zoom < 30)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromHours(1),
                         time => time.Hour % 3 == 0);
            }
            else if (zoom >= 30 && zoom < 80)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromHours(1),
                         time => time.Minute == 0);
            }
            else if (zoom >= 80 && zoom < 150)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromMinutes(30),
                         time => time.Minute % 30 == 0);
            }
            else if (zoom >= 150 && zoom < 550)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromMinutes(10),
                         time => time.Minute % 10 == 0);
            }
            else if (zoom >= 550 && zoom < 1400)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromMinutes(5),
                         time => time.Minute % 5 == 0);
            }
            else if (zoom >= 1400)
            {
                DrawTime(
                         context,
                         model,
                         TimeSpan.FromMinutes(1),
                         time => time.Second == 0);
            }
        }

        /// <summary>
        /// Draws the time
        /// </summary>
        /// <param name="context"> context parameter </param>
        /// <param name="model"> time line page view model </param>
        /// <param name="lineInterval"> line interval parameter</param>
        /// <param name="isLineFunc"> delegate for line </param>
        private void DrawTime(
            DrawingContext context, 
            TimelinePageViewModel model, 
            TimeSpan lineInterval,
            Func<DateTime, bool> isLineFunc = null)
        {
            // The share of the page covered by one slot. A 1-hour interval over a 24-hour page
            // gives 1/24, so a width of 2400 puts labels 100 px apart. An empty period divides by
            // zero ticks, gives infinity and is skipped.
            double intervalPercentageOfPeriod = (double)lineInterval.Ticks / (model.End - model.Start).Ticks;

            // Skip if each lineinterval is covering more than 100% of the period
            if (intervalPercentageOfPeriod > 1)
            {
                return;
            }

            double lineCoveringWidthInPixels = width * intervalPercentageOfPeriod;
            double posX = 0;

            // posX advances for every slot, including filtered ones, so each label stays at its
            // slot's offset. Filters and text use local time, while stepping runs on the model's
            // time.
            for (DateTime time = model.Start; time < model.End; time += lineInterval)
            {
                DateTime actualTime = time.ToLocalTime();
                if (isLineFunc != null && !isLineFunc(actualTime))
                {
                    posX += lineCoveringWidthInPixels;
                    continue;
                }

                DrawText(context, actualTime, posX, model);
                posX += lineCoveringWidthInPixels;
            }
        }

        /// <summary>
        /// Draws the text
        /// </summary>
        /// <param name="context"> provides the access to drawing context </param>
        /// <param name="time"> time parameter </param>
        /// <param name="posX"> the poisition at x-telvonex </param>
        /// <param name="model"> time line page view model </param>
        private void DrawText(DrawingContext context, DateTime time, double posX, TimelinePageViewModel model)
        {
            FormattedText text;
            // Exact midnight draws the date with the date fonts and brushes, and any other time
            // draws the time. Both strings are formatted with the current culture.
            if (time.Hour == 0 && time.Minute == 0 && time.Second == 0)
            {
                var typeface = new Typeface(DateFontFamily, DateFontStyle, DateFontWeight, DateFontStretch);
                text = new FormattedText(
                    time.ToShortDateString(),
                    CultureInfo.InvariantCulture,
                    FlowDirection,
                    typeface,
                    DateFontSize,
                    TimelineHelper.GetBrush(model, time, FutureDateFontBrush, DateFontBrush));
            }
            else
            {
                var typeface = new Typeface(TimeFontFamily, TimeFontStyle, TimeFontWeight, TimeFontStretch);
                text = new FormattedText(
                    time.ToShortTimeString(),
                    CultureInfo.InvariantCulture,
                    FlowDirection,
                    typeface,
                    TimeFontSize,
                    TimelineHelper.GetBrush(model, time, FutureTimeFontBrush, TimeFontBrush));
            }

            // Centres the text on posX and vertically within TitleHeight, ignoring TitleMargin.
            // Text 40 px wide at posX 100 starts at 60.
            double left = posX - (text.WidthIncludingTrailingWhitespace / 2);
            double top = (TimelineHelper.TitleHeight / 2) - (text.Height / 2);

            // Negated under right-to-left because OnRender mirrored the x telvonex.
            context.DrawText(
                text, 
                FlowDirection == FlowDirection.RightToLeft 
                    ? new Point(-left, top) 
                    : new Point(left, top));
        }
    }
}
