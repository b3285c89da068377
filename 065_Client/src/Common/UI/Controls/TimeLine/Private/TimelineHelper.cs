/*
 * Shared layout constants and conversions for a timeline laid out backwards in time. Horizontal
 * offsets and page indices count hours back from one day after EndDate, so larger offsets mean
 * older dates. Each page is one day (HourRange hours) wide, at HourWidth pixels per hour times the
 * zoom factor. ToHorizontalOffset and ToDateTime are inverses that centre a date in a viewport of
 * the given width. The rest covers date rounding, range overlap and subtraction,
 * past-versus-future styling, and glyph lookup for drawing icons from the filled icon font.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Telvonex.UI.Components.Fonts;
using Client.Common.UI.Controls.TimeLine.Private.Page;
using System.Collections.Generic;
using System.Web;
namespace Client.Common.UI.Controls.TimeLine.Private
{
    internal static class TimelineHelper
    {
        public static int HourWidth => 3;
        public static int HourRange => 24;

        public static double TitleHeight => 14;
        public static double TitleMargin => 6;
        public static double ActualTitleHeight => TitleHeight + TitleMargin;

        public static double CameraNameAreaWidth => 163d;

        /// <summary>
        /// The mark area plus 20, so 30.
        /// </summary>
        public static double RowHeight => TimelineMarkAreaHeight + 20;

        public static double MinimumEventRecordingWidth => 0.5; // hours
        public static double RecordingHeight => 20;
        public static double DurationEventHeight => 10;
        public static double DurationEventEdgeRadius => 2;

        public static double BadgeDiameter => 16;
        public static double BadgeIconSize => 10;


        public static double TimelineMarkAreaHeight => 10;

        public static double PageBottomMargin => 5;

        /// <summary>
        /// 72 pixels per page at zoom factor 1: 24 hours times 3.
        /// </summary>
        public static double PageWidth => TimelineHelper.HourRange * TimelineHelper.HourWidth;

        public static int MinZoomFactor = 1;

        public static int MaxZoomFactor = 15000;
        public static int ZoomStep = 1;

        public static DateTime StartDate { get; } =
            new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Ten years before the last representable day. ToUniversalTime treats this
        /// unspecified-kind value as local time and shifts it by the local offset.
        /// </summary>
        public static DateTime EndDate { get; } =
            DateTime.MaxValue.Date.AddYears(-10).ToUniversalTime();

        /// <summary>
        /// Counts whole days between StartDate and EndDate; a partial final day is dropped.
        /// </summary>
        public static int NumberOfPages => (int)Math.Floor((EndDate - StartDate).TotalHours / TimelineHelper.HourRange);

        public static GlyphRun GetFilledGlyphRun(char glyphChar, double iconSize, Point centerPoint)
        {
            // The typeface is loaded from the font path on every call, and CharacterToGlyphMap
            // throws if the font has no glyph for the character.
            var glyphTypeface = new GlyphTypeface(new Uri(FontPaths.FluentFilled));
            var glyphIndexer = glyphTypeface.CharacterToGlyphMap[glyphChar];
            // The baseline origin is moved half an icon left and half an icon down from
            // centerPoint, so a box of iconSize sits roughly centred there. The single advance
            // width is the font's relative advance scaled by iconSize.
            var glyphRun = new GlyphRun(glyphTypeface,
                                        0,
                                        false,
                                        iconSize,
                                        1,
                                        new List<ushort> { glyphIndexer },
                                        centerPoint + new Vector(-iconSize * 0.5, iconSize * 0.5),
                                        new List<double> { glyphTypeface.AdvanceWidths[glyphIndexer] * iconSize },
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null);
            return glyphRun;
        }

        public static int ToPageIndex(DateTime date)
        {
            var hours = (EndDate.AddDays(1) - date).TotalHours;
            // Pages count backwards. A date 49 hours before the reference gives floor(49/24) = 2,
            // and dates after the reference clamp to page 0.
            return (int)Math.Max(Math.Floor(hours / TimelineHelper.HourRange), 0);
        }

        public static double ToHorizontalOffset(this DateTime date, double width, int zoomFactor)
        {
            var hours = (EndDate.AddDays(1) - date).TotalHours;
            // Example: 10 hours back at zoom 2 in a 100-pixel viewport gives 10 * 3 * 2 - 50 = 10.
            return hours * TimelineHelper.HourWidth * zoomFactor - width / 2;
        }

        public static DateTime ToDateTime(this double horizontalOffset, double width, int zoomFactor)
        {
            // Inverse of ToHorizontalOffset: an offset of 10 with width 100 at zoom 2 gives (10 +
            // 50) / 6 = 10 hours back.
            var hours = (horizontalOffset + width / 2) / (TimelineHelper.HourWidth * zoomFactor);
            return EndDate.AddHours(-hours).AddDays(1);
        }

        public static DateTime GetEventStartTime(DateTime? eventStart, DateTime start)
        {
            // A missing event start falls back to start; an earlier event start is returned as is,
            // not clipped.
            return eventStart ?? start;
        }

        public static DateTime GetEventEndTime(DateTime? eventEnd, DateTime end)
        {
            // A null end, or one at or after end, is clipped to end.
            return eventEnd == null || eventEnd.Value >= end ? end : eventEnd.Value;
        }

        public static Pen GetPen(TimelinePageViewModel model, DateTime time, Pen future, Pen past)
        {
            // Precedence: a set LimitEnd always gives past, then IsInFuture gives future, then
            // EndOfEvents serves as the boundary, and only otherwise is the current UTC time used.
            if (model.State.LimitEnd != null)
                return past;
            if (model.IsInFuture)
                return future;
            if (model.EndOfEvents != null)
                return model.EndOfEvents.Value >= time ? past : future;
            return DateTime.UtcNow >= time.ToUniversalTime() ? past : future;
        }

        public static Brush GetBrush(TimelinePageViewModel model, DateTime localTime, Brush future, Brush past)
        {
            if (model.State.LimitEnd != null)
                return past;
            if (model.IsInFuture)
                return future;
            // The local time is converted to UTC before it is compared with EndOfEvents.
            if (model.EndOfEvents != null)
                return model.EndOfEvents.Value >= localTime.ToUniversalTime() ? past : future;
            return DateTime.UtcNow >= localTime.ToUniversalTime() ? past : future;
        }

        public static bool IsInsideRange(DateTime start, DateTime end, DateTime left, DateTime right)
        {
            // Overlap test against the half-open window [left, right). An interval starting before
            // left counts only if it ends after left, and one starting exactly at right does not
            // count. Example with left 10:00 and right 11:00: 9:00–10:00 is outside, while
            // 9:00–10:30 and 10:59–12:00 are inside.
            return (start < left && end > left) || (start >= left && start < right);
        }

        public static int CropZoomFactor(double zoomFactor)
        {
            zoomFactor = Math.Max(TimelineHelper.MinZoomFactor, zoomFactor);
            zoomFactor = Math.Min(TimelineHelper.MaxZoomFactor, zoomFactor);
            // Clamps to 1..15000, then truncates: 0.5 gives 1, 7.9 gives 7, and 20000 gives 15000.
            return (int)zoomFactor;
        }

        public static DateTime Floor(this DateTime date, TimeSpan span)
        {
            return Floor(date, span, out TimeSpan rest);
        }

        public static DateTime Floor(this DateTime date, TimeSpan span, out TimeSpan rest)
        {
            // Integer division drops the remainder: 10:37 with a 15-minute span gives 10:30 and a
            // rest of 7 minutes. A zero span throws DivideByZeroException. The result is built
            // from ticks only, so its Kind is Unspecified.
            var flooredTicks = (date.Ticks / span.Ticks) * span.Ticks;
            rest = new TimeSpan(date.Ticks - flooredTicks);
            return new DateTime(flooredTicks);
        }

        public static DateTime Ceil(this DateTime date, TimeSpan span)
        {
            return Ceil(date, span, out var rest);
        }

        public static DateTime Ceil(this DateTime date, TimeSpan span, out TimeSpan rest)
        {
            // Adding the span minus one tick before dividing rounds up unless the time is already
            // aligned: 10:37 gives 10:45 with a rest of 8 minutes, and 10:30 stays put with a rest
            // of zero.
            var ceiledTicks = ((date.Ticks + span.Ticks - 1) / span.Ticks) * span.Ticks;
            rest = new TimeSpan(ceiledTicks - date.Ticks);
            return new DateTime(ceiledTicks);
        }

        public struct TimeRange
        {
            public DateTime Start;
            public DateTime End;

            public TimeRange(DateTime start, DateTime end)
            {
                Start = start;
                End = end;
            }
        }

        public struct RoundedRect
        {
            public Rect Rect;
            public double Radius;
            public bool IsLeftRounded;
            public bool IsRightRounded;

            public RoundedRect(Rect rect, double radius, bool isLeftRounded, bool isRightRounded)
            {
                Rect = rect;
                Radius = radius;
                IsLeftRounded = isLeftRounded;
                IsRightRounded = isRightRounded;
            }
        }

        public static List<TimeRange> Except(this TimeRange timeRange, DateTime start, DateTime end)
        {
            var result = new List<TimeRange>();
            // A range that does not overlap the cut is returned whole.
            if (!IsInsideRange(timeRange.Start, timeRange.End, start, end))
            {
                result.Add(timeRange);
                return result;
            }
            // Otherwise only the parts sticking out on each side are kept. 8:00–12:00 minus
            // 9:00–10:00 gives 8:00–9:00 and 10:00–12:00, and a range lying inside the cut gives
            // an empty list.
            if (timeRange.Start < start)
            {
                result.Add(new TimeRange { Start = timeRange.Start, End = start });
            }
            if (timeRange.End > end)
            {
                result.Add(new TimeRange { Start = end, End = timeRange.End });
            }
            return result;
        }

        public static char GetGlyphChar(string unicodeString)
        {
            // The string is HTML-decoded and must yield exactly one character. Anything else, null
            // included, falls back to the circle icon.
            if(!char.TryParse(HttpUtility.HtmlDecode(unicodeString),out char res))
            {
               return  char.Parse( HttpUtility.HtmlDecode(TimelineIcons.CircleIconUnicodeString));
            }
            return res;
        }
    }
}
