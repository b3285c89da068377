using System;
using System.Globalization;
using System.Windows;

namespace Client.Configuration.Cameras.ScheduledExport.Data
{
    /// <summary>
    /// Contains a DateTime interval.
    /// </summary>
    public class DateTimeIntervalDO : DependencyObject, ICloneable
    {
        /// <summary>
        /// A time window stored as a start plus a duration. EndTime is derived from these two, so
        /// setting EndTime changes Duration.
        /// </summary>
        public static readonly DependencyProperty StartTimeProperty =
            DependencyProperty.Register("StartTime", typeof(DateTime), typeof(DateTimeIntervalDO), null);

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(DateTimeIntervalDO), null);

        // Minimum duration of an interval.
        private readonly TimeSpan minimumDuration = TimeSpan.FromMinutes(1);
        
        /// <summary>
        /// Constructs an instance of <see cref="DateTimeIntervalDO"/>.
        /// </summary>
        public DateTimeIntervalDO()
        {
        }

        /// <summary>
        /// The starting time of the interval.
        /// </summary>
        public DateTime StartTime
        {
            get { return (DateTime)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the duration of the interval.
        /// </summary>
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the end time of this instance.
        /// </summary>
        /// <value>
        /// The end time of this instance.
        /// </value>
        public DateTime EndTime
        {
            get
            {
                // Clamps to DateTime.MaxValue instead of letting Add overflow. For example, a
                // start near MaxValue plus a large duration gives MaxValue, not an exception.
                return this.Duration < DateTime.MaxValue - this.StartTime
                    ? this.StartTime.Add(this.Duration)
                    : DateTime.MaxValue;
            }

            set
            {
                // Set StartTime before EndTime. Setting EndTime first stores a duration measured
                // from the old start.
                this.Duration = value - this.StartTime;
            }
        }

        /// <summary>
        /// Gets the minimum duration.
        /// </summary>
        /// <value>
        /// The minimum duration of this instance.
        /// </value>
        internal TimeSpan MinimumDuration
        {
            get { return this.minimumDuration; }
        }

        /// <summary>
        /// Check whether date time interval is contained in this DateTimeIntervalDO.
        /// </summary>
        public Boolean Contains(DateTimeIntervalDO dateTimeInterval)
        {
            // It can't contain nothing.
            if (dateTimeInterval == null)
            {
                return false;
            }

            // All overlaps are between end and start. All invalid cases are between start and end.
            return !(dateTimeInterval.EndTime < this.StartTime || dateTimeInterval.StartTime > this.EndTime);
        }

        /// <summary>
        /// Check whether date time is contained in this DateTimeIntervalDO.
        /// </summary>
        public bool Contains(DateTime dateTime)
        {
            return ((dateTime >= this.StartTime) && (dateTime <= this.EndTime));
        }

        /// <summary>
        /// When moving and calculating the position on the screen, an adjustment may be necessary.
        /// </summary>
        public void Pan(TimeSpan timeToPan)
        {
            StartTime = StartTime.Subtract(timeToPan);
        }

        /// <summary>
        /// Moves the <see cref="DateTimeIntervalDO"/> a bit.
        /// </summary>
        /// <param name="factor"></param>
        public void Pan(double factor)
        {
            // factor is an offset of 1 from a no-move value. A factor of 1.5 moves start forward
            // by half a duration, and -1.5 moves it back by half. A factor of 1 or -1 leaves start
            // unchanged. A factor of 0 moves start forward by one full duration.
            DateTime time = this.StartTime.AddSeconds(this.Duration.TotalSeconds * (factor - (factor > 0 ? 1 : -1)));
            this.StartTime = time;
        }

        /// <summary>
        /// Sets a new interval from start to end, but never shorter than the minimum duration.
        /// </summary>
        public void Zoom(DateTime start, DateTime end)
        {
            // Durations below one minute, including negative ones when end is before start, become
            // exactly one minute starting at start.
            this.Duration = this.MinimumDuration > (end - start) ? this.MinimumDuration : (end - start);
            this.StartTime = start;
        }

        /// <summary>
        /// Zoom factor 2.0 is two times larger, 1.0 is the standard, 0.5 is two times smaller, however -1.0 is
        /// 1.0 smaller, -2.0 is 2.0 smaller and so on.
        /// x and controlWidth are in pixels.
        /// </summary>
        public void Zoom(double factor, double x, double controlWidth)
        {
            // Find DateTime of point before changing.
            DateTime previousDateTime = this.PointToDateTime(x, controlWidth);

            // Change finding the new point.
            this.Duration = (factor > 0) ? TimeSpan.FromSeconds(this.Duration.TotalSeconds / factor) : TimeSpan.FromSeconds(this.Duration.TotalSeconds * Math.Abs(factor));
            // Unlike the bordered Zoom, this does not enforce the minimum duration. A factor of 0
            // gives a zero duration.
            DateTime currentDateTime = this.PointToDateTime(x, controlWidth);

            // Adjust to keep cursir position.
            TimeSpan adjustment = previousDateTime - currentDateTime;
            // Shifts start so the time under pixel x stays fixed. For example, zooming in by 2 at
            // the midpoint keeps the centre time.
            this.StartTime = this.StartTime.AddSeconds(adjustment.TotalSeconds);
        }

        /// <summary>
        /// Convert a seconds from this.start to this.end to a position in pixels.
        /// </summary>
        public double DateTimeToPoint(DateTime dateTimeToConvert, double controlWidth)
        {
            double pixelPerSecond = controlWidth / this.Duration.TotalSeconds;
            // A zero duration gives infinity here, and 0 is used instead, so every time maps to
            // pixel 0.
            pixelPerSecond = double.IsInfinity(pixelPerSecond) ? 0 : pixelPerSecond;

            TimeSpan difference = dateTimeToConvert - this.StartTime;

            return difference.TotalSeconds * pixelPerSecond;
        }

        /// <summary>
        /// Convert a seconds of difference to a position in pixels.
        /// </summary>
        public double TimeSpanToWidth(TimeSpan dateTimeToConvert, double controlWidth)
        {
            double pixelPerSecond = controlWidth / this.Duration.TotalSeconds;
            pixelPerSecond = double.IsInfinity(pixelPerSecond) ? 0 : pixelPerSecond;

            return (dateTimeToConvert.TotalSeconds * pixelPerSecond);
        }

        /// <summary>
        /// Convert a position in pixels to a date and time in this dateTimeInterval.
        /// </summary>
        /// <param name="x">Current mouse position relative to control.</param>
        /// <param name="controlWidth">Current width of control.</param>
        /// <returns>DateTime that represents seconds into this date time interval.</returns>
        public DateTime PointToDateTime(double x, double controlWidth)
        {
            Double xFactor = x / controlWidth;
            Double secondsFromBegining = this.Duration.TotalSeconds * xFactor;

            // Results past the end are clamped to EndTime. Results before the start are not
            // clamped, so a negative x gives a time before StartTime.
            return (this.StartTime.AddSeconds(secondsFromBegining) > EndTime) ? EndTime : this.StartTime.AddSeconds(secondsFromBegining);
        }

        /// <summary>
        /// Convert a position in pixels to a date and time in this.
        /// </summary>
        /// <param name="x">Current mouse position relative to control.</param>
        /// <param name="controlWidth">Current width of control.</param>
        /// <returns>DateTime as text that represents seconds into this date time interval.</returns>
        public string PointToDateTimeText(double x, double controlWidth)
        {
            Double xFactor = x / controlWidth;
            Double secondsFromBegining = this.Duration.TotalSeconds * xFactor;

            // The comparison uses the stored times, and only the displayed text is converted to
            // local time.
            return (this.StartTime.AddSeconds(secondsFromBegining) > EndTime) ?
                EndTime.ToLocalTime().ToString(CultureInfo.CurrentCulture)
                : this.StartTime.ToLocalTime().AddSeconds(secondsFromBegining).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Creates a copy of this <see cref="DateTimeIntervalDO"/>, but with local time zone.
        /// </summary>
        /// <returns>A copy of this <see cref="DateTimeIntervalDO"/> with local time zone.</returns>
        public DateTimeIntervalDO ToLocalTime()
        {
            // Only StartTime is converted. The duration is kept, so the length of the window is
            // preserved.
            return new DateTimeIntervalDO
            {
                StartTime = this.StartTime.ToLocalTime(),
                Duration = this.Duration
            };
        }

        /// <summary>
        /// Make a copy of the current object.
        /// </summary>
        public object Clone()
        {
            return new DateTimeIntervalDO() { StartTime = this.StartTime, Duration = this.Duration };
        }

        /// <summary>
        /// Checks if these <see cref="DateTimeIntervalDO"/> equals another <see cref="DateTimeIntervalDO"/>
        /// by comparing <see cref="StartTime"/> and <see cref="EndTime"/> == instead of .equals, as
        /// these objects should not allow to lie about their begining or end.
        /// </summary>
        /// <param name="dateTimeInterval">The <see cref="DateTimeIntervalDO"/> to check if equals to this object.</param>
        /// <returns>True if they have the same <see cref="StartTime"/> and <see cref="EndTime"/>,
        /// false otherwise.</returns>
        public bool IsSameAs(DateTimeIntervalDO dateTimeInterval)
        {
            // Ensure that we don't compare to null.
            if (dateTimeInterval == null)
            {
                return false;
            }

            // Do not allow the == comparison to lie about objects where the time objects represent different times. (e.g. with DateTimeKind).
            if (dateTimeInterval.StartTime != this.StartTime)
            {
                return false;
            }

            // EndTime is derived, so this effectively compares durations.
            if (dateTimeInterval.EndTime != this.EndTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves as far as possible in the given direction until it touches a border.
        /// </summary>
        /// <param name="timeToPan">The time to pan.</param>
        /// <param name="borderInterval">The border interval to stay inside as we pan.</param>
        internal void Pan(TimeSpan timeToPan, DateTimeIntervalDO borderInterval)
        {
            // Simulate panning, before letting it through.
            var newStart = this.StartTime.Subtract(timeToPan);
            // Panning is tried on a temporary interval first, so this instance changes only once
            // the result is clamped.
            var newInterval = new DateTimeIntervalDO { StartTime = newStart, EndTime = newStart.Add(this.Duration) };

            // Let only legit intervals through.
            this.LimitPanInterval(borderInterval, newInterval);
        }

        /// <summary>
        /// Moves as far as possible in the given direction until it touches a border.
        /// </summary>
        /// <param name="factor">
        /// Moves the <see cref="DateTimeIntervalDO"/> a bit.
        /// </param>
        /// <param name="borderInterval">The border interval to stay inside as we pan.</param>
        internal void Pan(double factor, DateTimeIntervalDO borderInterval)
        {
            // Uses the same offset-of-1 factor rule as the unbordered Pan(double).
            var startTime = this.StartTime.AddSeconds(this.Duration.TotalSeconds * (factor - (factor > 0 ? 1 : -1)));

            // Simulate a pan operation.
            var newInterval = new DateTimeIntervalDO { StartTime = startTime, EndTime = startTime.Add(this.Duration) };

            // Only keep the interval if its legit within our border.
            this.LimitPanInterval(borderInterval, newInterval);
        }

        /// <summary>
        /// Zoom factor 2.0 is two times larger, 1.0 is the standard, 0.5 is two times smaller, however -1.0 is
        /// 1.0 smaller, -2.0 is 2.0 smaller and so on.
        /// x and controlWidth are in pixels.
        /// </summary>
        /// <param name="factor">Magnifying factor</param>
        /// <param name="x">The mouse position along the X telvonex.</param>
        /// <param name="controlWidth">Width of the timeline control in pixels.</param>
        /// <param name="borderInterval">The border interval to stay inside as we zoom.</param>
        internal void Zoom(double factor, double x, double controlWidth, DateTimeIntervalDO borderInterval)
        {
            // Simulate a zoom operation first.
            var zoomInterval = new DateTimeIntervalDO();
            zoomInterval.StartTime = this.StartTime;
            zoomInterval.Duration = this.Duration;

            // Find DateTime of point before changing.
            DateTime previousDateTime = this.PointToDateTime(x, controlWidth);

            // Change finding the new point.
            zoomInterval.Duration = (factor > 0) ? TimeSpan.FromSeconds(Duration.TotalSeconds / factor) : TimeSpan.FromSeconds(Duration.TotalSeconds * Math.Abs(factor));
            // Unlike the unbordered Zoom, zooming in stops at a duration of one minute.
            zoomInterval.Duration = zoomInterval.Duration < this.minimumDuration ? this.minimumDuration : zoomInterval.Duration;
            DateTime currentDatetime = zoomInterval.PointToDateTime(x, controlWidth);

            // Adjust to keep cursor position from previous zoom position.
            TimeSpan adjustment = previousDateTime - currentDatetime;
            // The adjustment is applied to this.StartTime, which the temporary interval also
            // started from, so the time under x stays fixed.
            zoomInterval.StartTime = this.StartTime.AddSeconds(adjustment.TotalSeconds);

            // Make sure not to zoom outside the preset borders. The timeline
            // holding the borders.
            this.LimitZoomInterval(borderInterval, zoomInterval);
        }

        /// <summary>
        /// Limits the panning based on the interval.
        /// </summary>
        /// <param name="borderInterval">The border interval.</param>
        /// <param name="newInterval">The new interval.</param>
        private void LimitPanInterval(DateTimeIntervalDO borderInterval, DateTimeIntervalDO newInterval)
        {
            // Cannot go outside beginning of timeline.
            if (newInterval.StartTime < borderInterval.StartTime)
            {
                // These clamps keep the duration, so the window slides against the border without
                // resizing. If the window is longer than the border, the start clamp wins and the
                // end goes past the border.
                this.StartTime = borderInterval.StartTime;
            }
            else if (newInterval.EndTime > borderInterval.EndTime)
            {
                // Cannot go outside end of timeline.
                this.StartTime = borderInterval.EndTime - this.Duration;
            }
            else
            {
                this.StartTime = newInterval.StartTime;
                // Order matters here: StartTime is assigned first so that EndTime produces the new
                // interval's duration.
                this.EndTime = newInterval.EndTime;
            }
        }

        /// <summary>
        /// Limits the interval to fit withing the border interval.
        /// </summary>
        /// <param name="borderInterval">The border interval.</param>
        /// <param name="newInterval">The new interval.</param>
        private void LimitZoomInterval(DateTimeIntervalDO borderInterval, DateTimeIntervalDO newInterval)
        {
            // Cannot go outside the beginning of timeline.
            if (newInterval.StartTime < borderInterval.StartTime)
            {
                // Zoom clamps each edge independently, so hitting a border shortens the window
                // instead of shifting it.
                this.StartTime = borderInterval.StartTime;
            }
            else
            {
                this.StartTime = newInterval.StartTime;
            }

            // Cannot go outside the end of the timeline.
            if (newInterval.EndTime > borderInterval.EndTime)
            {
                // EndTime is assigned after StartTime, so the duration becomes the border end
                // minus the clamped start.
                this.EndTime = borderInterval.EndTime;
            }
            else
            {
                this.EndTime = newInterval.EndTime;
            }
        }
    }
}
