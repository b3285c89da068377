/*
 * Draws a timeline's calendar grid on a WPF Canvas, from years down to seconds. For each unit it
 * works out how many pixels one unit spans, and when that passes the unit's threshold it adds a
 * centred text label and a thin vertical line at each unit boundary inside the interval.
 * DrawDateLines clears the canvas and runs the passes from coarsest to finest. Each pass walks
 * forward from the interval's start, snaps to the unit boundary, and maps it to an x offset
 * through the interval's DateTimeToPoint. Finer passes skip boundaries that a coarser pass labels.
 */
namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using Client.Configuration.Cameras.ScheduledExport.Data;
    using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

    /// <summary>
    ///     Places vertical date lines and corresponding labels on a canvas.
    /// </summary>
    internal class DateLinePlacer
    {
        /// <summary>
        /// Interval being drawn: its StartTime seeds every pass, its Contains filters boundaries
        /// and its DateTimeToPoint turns a boundary into an x offset on the canvas.
        /// </summary>
        private DateTimeIntervalDO timeInterval;
        /// <summary>
        /// Receives every label and line. Its ActualWidth is the pixel width that all factors and
        /// positions are computed against, so it must already be laid out.
        /// </summary>
        private Canvas itemCanvas;
        /// <summary>
        /// Height of the containing view; each line runs from just under its label down towards
        /// this height.
        /// </summary>
        private double parentHeight;
        /// <summary>
        /// Passed as lengthOffset to ConstructDateLine, so every line stops this far above the
        /// bottom of the parent.
        /// </summary>
        private double rowHeight;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DateLinePlacer" /> class.
        /// </summary>
        /// <param name="timeInterval">The time interval shown on <paramref name="itemCanvas" />.</param>
        /// <param name="itemCanvas">A <see cref="Canvas" /> instance.</param>
        /// <param name="parentHeight">Height of the container displaying <paramref name="itemCanvas" />.</param>
        /// <param name="rowHeight">Height of the row corresponding to the <paramref name="timeInterval" />.</param>
        internal DateLinePlacer(DateTimeIntervalDO timeInterval, Canvas itemCanvas, double parentHeight, double rowHeight)
        {
            this.timeInterval = timeInterval;
            this.itemCanvas = itemCanvas;
            this.parentHeight = parentHeight;
            this.rowHeight = rowHeight;
        }

        /// <summary>
        ///     Draws lines representing the calendar dates in <see cref="timeInterval" />.
        /// </summary>
        internal void DrawDateLines()
        {
            // Starting from an empty canvas makes repeated calls replace the grid instead of
            // stacking copies of it.
            this.itemCanvas.Children.Clear();
            // Boundary counts are taken from the local-time view of the interval, so year, month
            // and day counts follow the user's calendar.
            var localTimeInterval = this.timeInterval.ToLocalTime();
            // Years
            var timeAndWidthFactor = this.ItemsWidthFactor(localTimeInterval.Duration.TotalDays / 30.0);
            // Number of year changes between start and end, which is also the number of candidate
            // January 1st boundaries to test.
            var years = localTimeInterval.EndTime.Year - localTimeInterval.StartTime.Year;

            // Year lines appear once 30 days span more than one pixel; on a 1200 px canvas that
            // means an interval shorter than 36000 days.
            if (timeAndWidthFactor > 1.0)
            {
                this.AddYearLines(timeAndWidthFactor, years);
            }

            // Months
            timeAndWidthFactor = this.ItemsWidthFactor(localTimeInterval.Duration.TotalDays / 30.0);
            var monthsInSameYear = localTimeInterval.EndTime.Month - localTimeInterval.StartTime.Month;
            // Calendar months crossed. For example, November to February of the next year gives 2
            // - 11 + 12 * 1 = 3 first-of-month boundaries to test.
            var totalMonths = monthsInSameYear + (12 * years);

            // Month lines need more than 20 px per 30 days; the 60-day, 1200 px example at 600
            // qualifies.
            if (timeAndWidthFactor > 20)
            {
                this.AddMonthsLines(timeAndWidthFactor, totalMonths);
            }

            // Days
            timeAndWidthFactor = this.ItemsWidthFactor(localTimeInterval.Duration.TotalDays);
            var daysInSameMonth = localTimeInterval.EndTime.Day - localTimeInterval.StartTime.Day;
            // Whole days plus one, so a boundary after the last full day is still tried, with the
            // same-month day difference as a lower bound. For example, 40.5 days gives 1 + 40 =
            // 41.
            var totalDays = Math.Max(1 + (int)localTimeInterval.Duration.TotalDays, daysInSameMonth);

            // Day lines need more than 20 px per day; the 60-day, 1200 px example gives exactly 20
            // and so draws none.
            if (timeAndWidthFactor > 20)
            {
                this.AddDaysLines(timeAndWidthFactor, totalDays);
            }

            //// hour lines 

            timeAndWidthFactor = this.ItemsWidthFactor(localTimeInterval.Duration.TotalHours);
            var hoursInSameDay = localTimeInterval.EndTime.Hour - localTimeInterval.StartTime.Hour;
            var totalHours = Math.Max(1 + (int)this.timeInterval.Duration.TotalHours, hoursInSameDay);

            // Hour drawing starts above 10 px per hour, where only every third hour is marked;
            // AddHourLines adds the single hours only above 20 px.
            if (timeAndWidthFactor > 10)
            {
                this.AddHourLines(timeAndWidthFactor, totalHours);
            }

            //// Minute lines

            timeAndWidthFactor = this.ItemsWidthFactor(localTimeInterval.Duration.TotalMinutes);
            var minutesInSameHour = localTimeInterval.EndTime.Minute - localTimeInterval.StartTime.Minute;
            var totalMinutes = Math.Max(1 + (int)localTimeInterval.Duration.TotalMinutes, minutesInSameHour);

            // Minute and second passes start at just 3 px per unit, where only their 15-unit marks
            // are drawn; the Add methods add each single unit only above 20 px.
            if (timeAndWidthFactor > 3)
            {
                this.AddMinuteLines(timeAndWidthFactor, totalMinutes);
            }

            //// Second lines

            timeAndWidthFactor = this.ItemsWidthFactor(localTimeInterval.Duration.TotalSeconds);
            var secondsInSameMinute = localTimeInterval.EndTime.Second - localTimeInterval.StartTime.Second;
            var totalSeconds = Math.Max(1 + (int)localTimeInterval.Duration.TotalSeconds, secondsInSameMinute);

            // Same thresholds as minutes: above 3 px per second the 15-second marks appear, and
            // above 20 px every second.
            if (timeAndWidthFactor > 3)
            {
                this.AddSecondLines(timeAndWidthFactor, totalSeconds);
            }
        }

        /// <summary>
        /// Opacity = pixels per unit / (5 * number of boundaries). For example, 30 px per day over
        /// 41 days gives 30 / 205 ≈ 0.15. Each pass compares the result with its own cutoff to
        /// decide whether the label is shown.
        /// </summary>
        private static double CalculateLineOpacity(double timeAndWidthFactor, int numberdisplayed)
        {
            return timeAndWidthFactor * 1.0 / (5 * numberdisplayed);
        }

        /// <summary>
        /// Builds a vertical line at x = widthPoint hanging below the given label. The label must
        /// already have Canvas.Top set and have been measured, because the line's top comes from
        /// both; an unset Canvas.Top reads as NaN.
        /// </summary>
        private Line ConstructDateLine(FrameworkElement element, double widthPoint, double opacity, double lengthOffset)
        {
            var line = new Line();
            line.SetValue(Canvas.LeftProperty, widthPoint);
            // The line starts 2 px under the label's bottom edge.
            var distance = (double)element.GetValue(Canvas.TopProperty) + element.DesiredSize.Height + 2;
            line.SetValue(Canvas.TopProperty, distance);
            line.Y1 = 0;
            // The line reaches down to lengthOffset above the parent's bottom. For example,
            // parentHeight 200, label top 0.5 and label height 16 give top 18.5 and length 200 -
            // 18.5 - rowHeight.
            line.Y2 = this.parentHeight - distance - lengthOffset;
            // With hit testing off, the lines do not take mouse input away from elements beneath
            // them.
            line.IsHitTestVisible = false;
            line.StrokeThickness = 1;
            line.Opacity = opacity;
            // The brush is looked up by key from the canvas upward. If no Brush is found, the
            // stroke is null and the line is not painted.
            line.Stroke = this.itemCanvas.TryFindResource("DarkBlueGradientDarkBrush") as Brush;

            return line;
        }

        /// <summary>
        /// Canvas width divided by how many units the interval spans, giving the pixels available
        /// per unit.
        /// </summary>
        private double ItemsWidthFactor(double numberOfDisplayedItems)
        {
            return this.itemCanvas.ActualWidth / numberOfDisplayedItems;
        }

        private void AddYearLines(double timeAndWidthFactor, int years)
        {
            // Walks from the raw StartTime, not its local view; each step is then snapped to
            // January 1st at midnight.
            var currentTime = this.timeInterval.StartTime;

            for (var i = 1; i <= years; i++)
            {
                var nextTime = currentTime.AddYears(i);
                // The snapped value has no DateTimeKind, so ToUniversalTime below treats it as
                // local time before it is mapped to a pixel.
                nextTime = new DateTime(nextTime.Year, 1, 1, 0, 0, 0);

                // display on the first year, also check we are not displaying first of January for the other years (this could happen depending on the selected timeInterval).
                if (this.timeInterval.ToLocalTime().Contains(nextTime))
                {
                    var yearTextBlock = new TextBlock();
                    yearTextBlock.Text = nextTime.ToString("yyy", CultureInfo.CurrentCulture);

                    // clac new point
                    var widthPoint = this.timeInterval.DateTimeToPoint(nextTime.ToUniversalTime(), this.itemCanvas.ActualWidth);

                    // display only if line is inside the tiemline
                    if (widthPoint > 0 && widthPoint < this.itemCanvas.ActualWidth)
                    {
                        // Year lines get 30 times the base opacity, so they stand out from the
                        // month and day lines, which use the unscaled formula.
                        var opacity = CalculateLineOpacity(timeAndWidthFactor, years) * 30;

                        // Measuring with unbounded space fills DesiredSize. Both the centring on
                        // widthPoint and the line placement in ConstructDateLine depend on it.
                        yearTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        yearTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (yearTextBlock.DesiredSize.Width / 2));
                        // The label's top offset shrinks as the factor grows: 10 / factor, for
                        // example 0.5 px at a factor of 20.
                        yearTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                        yearTextBlock.Margin = new Thickness(0);
                        // Year labels are hidden below 3 px per 30 days, but the line is still
                        // added.
                        yearTextBlock.Opacity = timeAndWidthFactor < 3 ? 0 : 1;
                        this.itemCanvas.Children.Add(yearTextBlock);
                        this.itemCanvas.Children.Add(this.ConstructDateLine(yearTextBlock, widthPoint, opacity, this.rowHeight));
                    }
                }
            }
        }

        private void AddMonthsLines(double timeAndWidthFactor, int totalMonths)
        {
            // Same walk as the year pass but by month, snapped to local midnight on the first of
            // each month.
            var currentTime = this.timeInterval.StartTime;
            for (var i = 1; i <= totalMonths; i++)
            {
                var nextTime = currentTime.AddMonths(i);
                nextTime = new DateTime(nextTime.Year, nextTime.Month, 1, 0, 0, 0);

                // display on the first year, also check we are not displaying first of January for the other years (this could happen depending on the selected timeInterval).
                if (this.timeInterval.ToLocalTime().Contains(nextTime))
                {
                    // January 1st is left to the year pass. That pass runs whenever this one does,
                    // because both use the same factor and the year threshold is lower.
                    if (nextTime.Month != 1)
                    {
                        var monthTextBlock = new TextBlock();
                        // Above 200 px per 30 days the standard "M" format (month and day) is
                        // used; otherwise the abbreviated month name.
                        var format = timeAndWidthFactor > 200 ? "M" : "MMM";
                        monthTextBlock.Text = nextTime.ToString(format, CultureInfo.CurrentCulture);

                        // clac new point
                        var widthPoint = this.timeInterval.DateTimeToPoint(nextTime.ToUniversalTime(), this.itemCanvas.ActualWidth);

                        // display only if line is inside the tiemline
                        if (widthPoint > 0 && widthPoint < this.itemCanvas.ActualWidth)
                        {
                            var opacity = CalculateLineOpacity(timeAndWidthFactor, totalMonths);

                            monthTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            monthTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (monthTextBlock.DesiredSize.Width / 2));
                            monthTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                            monthTextBlock.Margin = new Thickness(0);
                            // Labels show only from opacity 0.7. For example, a factor of 600 with
                            // totalMonths 2 gives 600 / 10 = 60, so they are shown.
                            monthTextBlock.Opacity = opacity < 0.7 ? 0 : 1;
                            this.itemCanvas.Children.Add(monthTextBlock);
                            this.itemCanvas.Children.Add(this.ConstructDateLine(monthTextBlock, widthPoint, opacity, this.rowHeight));
                        }
                    }
                }
            }
        }

        private void AddDaysLines(double timeAndWidthFactor, int totalDays)
        {
            // Walks day by day, each step snapped to local midnight.
            var currentTime = this.timeInterval.StartTime;
            for (var i = 1; i <= totalDays; i++)
            {
                var nextTime = currentTime.AddDays(i);
                nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, 0, 0, 0);

                // display only days inside the interval that are not the first of a month.
                if (this.timeInterval.ToLocalTime().Contains(nextTime))
                {
                    // The first of a month is left to the month or year pass. Reaching this pass
                    // needs more than 20 px per day, which is more than 600 px per 30 days, so the
                    // month pass has run too.
                    if (nextTime.Day != 1)
                    {
                        
                        // Above 100 px per day the label shows month and day; otherwise only the
                        // day number.
                        var dayTextBlock = new TextBlock { Text = timeAndWidthFactor > 100 ? nextTime.ToString("M", CultureInfo.CurrentCulture) : nextTime.Day.ToString(CultureInfo.CurrentCulture) };

                        // clac new point
                        var widthPoint = this.timeInterval.DateTimeToPoint(nextTime.ToUniversalTime(), this.itemCanvas.ActualWidth);

                        // display only if line is inside the tiemline
                        if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                        {
                            var opacity = CalculateLineOpacity(timeAndWidthFactor, totalDays);

                            dayTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            dayTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (dayTextBlock.DesiredSize.Width / 2));
                            dayTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                            dayTextBlock.Margin = new Thickness(0);
                            // Day labels show from opacity 0.35. The 40-day, 30 px example gives
                            // about 0.15, so it draws lines without labels.
                            dayTextBlock.Opacity = opacity < 0.35 ? 0 : 1;
                            this.itemCanvas.Children.Add(dayTextBlock);
                            this.itemCanvas.Children.Add(this.ConstructDateLine(dayTextBlock, widthPoint, opacity, this.rowHeight));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two passes: single hours when wide enough, then every third local hour. The first pass
        /// skips multiples of 3, so the two passes never label the same hour.
        /// </summary>
        private void AddHourLines(double timeAndWidthFactor, int totalhours)
        {
            var everyHours = 1;
            // Holds 3: the stride of the second pass and the divisor that splits hours between the
            // passes.
            var every12Hours = 3;
            var currentTime = this.timeInterval.StartTime;

            if (timeAndWidthFactor > 20)
            {
                // Unlike the coarser passes, hours are snapped in the interval's own time, tested
                // with Contains and mapped without conversion; only the modulo test and the label
                // use local time.
                for (var i = 0; i <= totalhours + everyHours; i++)
                {
                    var nextTime = currentTime.AddHours(i);
                    // The snapped value has no DateTimeKind, so the ToLocalTime calls below treat
                    // it as UTC.
                    nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, 0, 0);

                    // display
                    if (this.timeInterval.Contains(nextTime))
                    {
                        if (nextTime.ToLocalTime().Hour % every12Hours != 0)
                        {
                            var hourTextBlock = new TextBlock { Text = nextTime.ToLocalTime().ToShortTimeString() };

                            // clac new point
                            var widthPoint = this.timeInterval.DateTimeToPoint(nextTime, this.itemCanvas.ActualWidth);

                            // display only if line is inside the tiemline
                            if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                            {
                                // For example, 30 px per hour over 49 hours gives 30 / 245 ≈ 0.12,
                                // below the 0.5 label cutoff, so lines are drawn without labels.
                                var opacity = CalculateLineOpacity(timeAndWidthFactor, totalhours);

                                hourTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                hourTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (hourTextBlock.DesiredSize.Width / 2));
                                hourTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                                hourTextBlock.Margin = new Thickness(0);
                                hourTextBlock.Opacity = opacity < 0.5 ? 0 : 1;
                                this.itemCanvas.Children.Add(hourTextBlock);
                                this.itemCanvas.Children.Add(this.ConstructDateLine(hourTextBlock, widthPoint, opacity, this.rowHeight));
                            }
                        }
                    }
                }
            }

            // Second pass for every Xth hour
            everyHours = every12Hours;
            // Rounds the start back to the previous local multiple of 3. For example, local hour
            // 14 gives 14 % 3 = 2, so the walk starts at hour 12.
            var modToZero = currentTime.ToLocalTime().Hour % everyHours;

            // Round to previous X h
            currentTime = currentTime.AddHours(-modToZero);

            // Steps 3 hours at a time; the extra 3 + 1 covers the hours lost by rounding back.
            for (var i = 0; i <= totalhours + everyHours + 1; i = i + everyHours)
            {
                var nextTime = currentTime.AddHours(i);
                nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, 0, 0);

                // Round extra hours on every 12 panel, collides with other hourtextboxes from previous loop
                if (nextTime.ToLocalTime().Hour % every12Hours != 0)
                {
                    // If stepping lands off the 3-hour local grid, because the local offset
                    // changed inside the interval, the hour is snapped back down onto it.
                    var modtoStart = nextTime.ToLocalTime().Hour % everyHours;
                    nextTime = nextTime.AddHours(-modtoStart);
                }

                // display
                if (this.timeInterval.Contains(nextTime))
                {
                    // Local midnight is left to the day pass. That pass runs whenever this one
                    // does, since more than 10 px per hour is more than 240 px per day.
                    if (nextTime.ToLocalTime().Hour != 0)
                    {
                        // Only 3-hour marks are labelled here, which filters out any hour the
                        // re-snap above still left off the grid.
                        if (nextTime.ToLocalTime().Hour % every12Hours == 0)
                        {
                            var hourTextBlock = new TextBlock { Text = nextTime.ToLocalTime().ToShortTimeString() };

                            // clac new point
                            var widthPoint = this.timeInterval.DateTimeToPoint(nextTime, this.itemCanvas.ActualWidth);

                            // display only if line is inside the tiemline
                            if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                            {
                                // The boundary count is divided by the stride using integer
                                // division. For example, 30 px per hour and 49 hours give 30 / (5
                                // * 16) = 0.375, above the 0.2 cutoff, so labels show.
                                var opacity = CalculateLineOpacity(timeAndWidthFactor, totalhours / everyHours);

                                hourTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                hourTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (hourTextBlock.DesiredSize.Width / 2));
                                hourTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                                hourTextBlock.Margin = new Thickness(0);
                                hourTextBlock.Opacity = opacity < 0.2 ? 0 : 1;
                                this.itemCanvas.Children.Add(hourTextBlock);
                                this.itemCanvas.Children.Add(this.ConstructDateLine(hourTextBlock, widthPoint, opacity, this.rowHeight));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass scheme as hours: single minutes above 20 px per minute, then 15-minute
        /// marks.
        /// </summary>
        private void AddMinuteLines(double timeAndWidthFactor, int totalminutes)
        {
            var every01Minute = 1;
            var every15Minute = 15;
            var currentTime = this.timeInterval.StartTime;

            if (timeAndWidthFactor > 20)
            {
                for (var i = 0; i <= totalminutes; i++)
                {
                    var nextTime = currentTime.AddMinutes(i);
                    nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute, 0);

                    // display
                    if (this.timeInterval.Contains(nextTime))
                    {
                        // Multiples of 15 local minutes are left to the second pass.
                        if (nextTime.ToLocalTime().Minute % every15Minute != 0)
                        {
                            var minuteTextBlock = new TextBlock { Text = nextTime.ToLocalTime().ToShortTimeString() };

                            // clac new point
                            var widthPoint = this.timeInterval.DateTimeToPoint(nextTime, this.itemCanvas.ActualWidth);

                            // display only if line is inside the tiemline
                            if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                            {
                                var opacity = CalculateLineOpacity(timeAndWidthFactor, totalminutes);

                                minuteTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                minuteTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (minuteTextBlock.DesiredSize.Width / 2));
                                minuteTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                                minuteTextBlock.Margin = new Thickness(0);
                                minuteTextBlock.Opacity = opacity < 0.5 ? 0 : 1;
                                this.itemCanvas.Children.Add(minuteTextBlock);
                                this.itemCanvas.Children.Add(this.ConstructDateLine(minuteTextBlock, widthPoint, opacity, this.rowHeight));
                            }
                        }
                    }
                }
            }

            // Second pass for every Xth minute
            every01Minute = every15Minute;
            // Rounds back using the start's own minute, not its local minute. For example, minute
            // 37 goes back 7 to minute 30.
            var modToZero = currentTime.Minute % every01Minute;

            // Round to previous X min
            currentTime = currentTime.AddMinutes(-modToZero);

            // Steps 15 minutes at a time, with one extra step to cover the rounding back.
            for (var i = 0; i <= totalminutes + every01Minute; i = i + every01Minute)
            {
                var nextTime = currentTime.AddMinutes(i);
                nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute, 0);

                // display
                if (this.timeInterval.Contains(nextTime))
                {
                    // Whole hours are left to the hour pass, which runs whenever this one does,
                    // since more than 3 px per minute is more than 180 px per hour.
                    if (nextTime.ToLocalTime().Minute != 0)
                    {
                        var minuteTextBlock = new TextBlock();
                        minuteTextBlock.Text = nextTime.ToLocalTime().ToShortTimeString();

                        // clac new point
                        var widthPoint = this.timeInterval.DateTimeToPoint(nextTime, this.itemCanvas.ActualWidth);

                        // display only if line is inside the tiemline
                        if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                        {
                            // For example, 40 px per minute over 31 minutes gives 40 / (5 * 2) =
                            // 4, so labels show.
                            var opacity = CalculateLineOpacity(timeAndWidthFactor, totalminutes / every01Minute);

                            minuteTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            minuteTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (minuteTextBlock.DesiredSize.Width / 2));
                            minuteTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                            minuteTextBlock.Margin = new Thickness(0);
                            minuteTextBlock.Opacity = opacity < 0.2 ? 0 : 1;
                            this.itemCanvas.Children.Add(minuteTextBlock);
                            this.itemCanvas.Children.Add(this.ConstructDateLine(minuteTextBlock, widthPoint, opacity, this.rowHeight));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass scheme for seconds, labelled with ToLongTimeString so that the seconds
        /// appear in the text.
        /// </summary>
        private void AddSecondLines(double timeAndWidthFactor, int totalSeconds)
        {
            var every01Second = 1;
            var every15Second = 15;
            var currentTime = this.timeInterval.StartTime;

            if (timeAndWidthFactor > 20)
            {
                for (var i = 0; i <= totalSeconds; i++)
                {
                    var nextTime = currentTime.AddSeconds(i);
                    nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute, nextTime.Second);

                    // display
                    if (this.timeInterval.Contains(nextTime))
                    {
                        if (nextTime.ToLocalTime().Second % every15Second != 0)
                        {
                            var secondTextBlock = new TextBlock { Text = nextTime.ToLocalTime().ToLongTimeString() };

                            // clac new point
                            var widthPoint = this.timeInterval.DateTimeToPoint(nextTime, this.itemCanvas.ActualWidth);

                            // display only if line is inside the tiemline
                            if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                            {
                                var opacity = CalculateLineOpacity(timeAndWidthFactor, totalSeconds);

                                secondTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                secondTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (secondTextBlock.DesiredSize.Width / 2));
                                secondTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                                secondTextBlock.Margin = new Thickness(0);
                                // Single-second labels need opacity 0.75. For example, 50 px per
                                // second over 21 seconds gives 50 / 105 ≈ 0.48, so lines are drawn
                                // without labels.
                                secondTextBlock.Opacity = opacity < 0.75 ? 0 : 1;
                                this.itemCanvas.Children.Add(secondTextBlock);
                                this.itemCanvas.Children.Add(this.ConstructDateLine(secondTextBlock, widthPoint, opacity, this.rowHeight));
                            }
                        }
                    }
                }
            }

            // Second pass for every Xth second
            every01Second = every15Second;
            // Rounds back to the previous 15-second mark, using the start's own seconds.
            var modToZero = currentTime.Second % every01Second;

            // Round to previous X s
            currentTime = currentTime.AddSeconds(-modToZero);

            for (var i = 0; i <= totalSeconds + every01Second; i = i + every01Second)
            {
                var nextTime = currentTime.AddSeconds(i);
                nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute, nextTime.Second);

                // display
                if (this.timeInterval.Contains(nextTime))
                {
                    // Whole minutes are left to the minute pass and the coarser passes.
                    if (nextTime.ToLocalTime().Second != 0)
                    {
                        var secondTextBlock = new TextBlock();
                        secondTextBlock.Text = nextTime.ToLocalTime().ToLongTimeString();

                        // clac new point
                        var widthPoint = this.timeInterval.DateTimeToPoint(nextTime, this.itemCanvas.ActualWidth);

                        // display only if line is inside the tiemline
                        if (widthPoint < this.itemCanvas.ActualWidth && widthPoint > 0)
                        {
                            var opacity = CalculateLineOpacity(timeAndWidthFactor, totalSeconds / every01Second);

                            secondTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            secondTextBlock.SetValue(Canvas.LeftProperty, widthPoint - (secondTextBlock.DesiredSize.Width / 2));
                            secondTextBlock.SetValue(Canvas.TopProperty, 10 / timeAndWidthFactor);
                            secondTextBlock.Margin = new Thickness(0);
                            secondTextBlock.Opacity = opacity < 0.2 ? 0 : 1;
                            this.itemCanvas.Children.Add(secondTextBlock);
                            this.itemCanvas.Children.Add(this.ConstructDateLine(secondTextBlock, widthPoint, opacity, this.rowHeight));
                        }
                    }
                }
            }
        }
    }
}
