/*
 * Models the time spans drawn on a timeline page: a base span for a camera within a page window, a
 * recording span that adds quality, track and overlay data, and a selection range. Start and End
 * stay null where a span runs past the page edge, so the in-page properties fill in the page
 * bounds. Equality can also match a span cut at one page edge with its piece on the neighbouring
 * page. Crop works on a copy made through the virtual Clone, so derived models keep their type and
 * extra fields.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Text;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.CameraStream.Private;
using Client.Common.UI.UIHelpers;
using WindowsClientApi.Services.EventCategories;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Common.UI.Controls.TimeLine
{
    [DebuggerDisplay("{ToString()}")]
    public partial class RecordingEventModelBase : ICloneable, IEquatable<RecordingEventModelBase>
    {
        public RecordingEventModelBase(CameraModel camera, DateTime? start, DateTime? end, DateTime pageStart,
            DateTime pageEnd)
        {
            Camera = camera;
            Start = start;
            End = end;
            PageStart = pageStart;
            PageEnd = pageEnd;
        }

        /// <summary>
        /// A copy from the constructor inputs; the derived models override it to copy their own parts.
        /// </summary>
        public virtual object Clone()
        {
            return new RecordingEventModelBase(Camera, Start, End, PageStart, PageEnd);
        }

        public CameraModel Camera { get; }

        // Start should be null if the recording is out of Page range, i.e,. before PageStart
        public DateTime? Start { get; private set; }

        // End should be null if the recording is out of Page range, i.e,. after PageEnd
        public DateTime? End { get; private set; }

        public DateTime PageEnd { get; }

        public DateTime PageStart { get; }

        // Start date should be PageStart on the out of Page range
        public DateTime StartInPage => Start ?? PageStart;

        // End date should be PageEnd on the out of Page range
        public DateTime EndInPage => End ?? PageEnd;

        /// <summary>
        /// Clamped so a reversed range gives zero; for example Start null, PageStart 10:00 and End
        /// 10:30 give 30 minutes.
        /// </summary>
        public TimeSpan Duration => EndInPage - StartInPage > TimeSpan.Zero ? EndInPage - StartInPage : TimeSpan.Zero;

        public static bool operator ==(RecordingEventModelBase left, RecordingEventModelBase right)
        {
            // The static object.Equals handles nulls and then calls the virtual Equals(object), so
            // a derived model's own comparison is used.
            return Equals(left, right);
        }

        public static bool operator !=(RecordingEventModelBase left, RecordingEventModelBase right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Returns End when known; otherwise the caller's end date capped at PageEnd, e.g. End
        /// null, PageEnd 12:00 and endDate 13:00 give 12:00, while endDate 11:00 gives 11:00.
        /// </summary>
        public DateTime GetRealEnd(DateTime endDate)
        {
            return End is {} end ? end : endDate <= PageEnd ? endDate : PageEnd;
        }

        /// <summary>
        /// Only narrows a span: a new start is taken when it is at or after Start, or at or after
        /// PageStart when Start is null, and a new end when it is at or before End or PageEnd; a
        /// null argument leaves that side unchanged. With Start 10:00, cropping to 10:15 sets
        /// 10:15, but 09:50 keeps 10:00.
        /// </summary>
        public virtual RecordingEventModelBase Crop(DateTime? start, DateTime? end)
        {
            var cropped = (RecordingEventModelBase)Clone();

            // When Start is null the lifted comparison cropped.Start <= start is false, so only
            // the PageStart test can apply.
            if (start != null && (cropped.Start == null && cropped.PageStart <= start || cropped.Start <= start))
            {
                cropped.Start = start;
            }

            if (end != null && (cropped.End == null && cropped.PageEnd >= end || cropped.End >= end))
            {
                cropped.End = end;
            }

            return cropped;
        }

        /// <summary>
        /// Equal when the cameras match and the in-page ranges match, or when one span continues
        /// the other across a page boundary.
        /// </summary>
        public virtual bool Equals(RecordingEventModelBase other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (Camera != other.Camera)
            {
                return false;
            }

            if (StartInPage.Equals(other.StartInPage) && EndInPage.Equals(other.EndInPage))
            {
                return true;
            }

            // Out of page range
            if (Start == null && End == null)
            {
                // A span open at both ends fills its page, so it matches a span on the previous
                // page that runs off that page's end, or one on the next page that runs in before
                // its start.
                return PageStart == other.PageEnd && other.End == null ||
                       PageEnd == other.PageStart && other.Start == null;
            }

            // Start is out of range
            if (Start == null)
            {
                // This span carries on from the previous page, so it matches the part whose page
                // ends where this page begins and whose End is open.
                return PageStart == other.PageEnd && other.End == null;
            }

            // End is out of range
            if (End == null)
            {
                // Mirror case: the other part sits on the next page, starting where this page ends
                // with an open Start.
                return PageEnd == other.PageStart && other.Start == null;
            }

            return Start.Equals(other.Start) && End.Equals(other.End);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Runtime types must match exactly, so a RecordingModel never equals a plain base
            // model through this path.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((RecordingEventModelBase)obj);
        }

        /// <summary>
        /// Hashes only the camera, because spans that count as equal across pages have different
        /// bounds.
        /// </summary>
        public override int GetHashCode() => Camera?.GetHashCode() ?? 0;

        public override string ToString()
        {
            return Txt.I($"{StartInPage.LogFormat()}-{EndInPage.LogFormat()}");
        }

        public void UpdateStart(DateTime time)
        {
            Start = time;
        }
    }

    [SuppressMessage("Minor Code Smell", "S3876:Property \u0027Camera\u0027 of interface \u0027ICloneable\u0027 should return \u0027object\u0027 instead of \u0027RecordingModel\u0027", Justification = "InvalidCCast.")]
    [SuppressMessage("Minor Code Smell", "S1210:\"Equals\" and the comparison operators should be overridden when implementing \"IComparable\"", Justification = "N/A")]
    [DebuggerDisplay("{ToString()}")]
    public class RecordingModel : RecordingEventModelBase
    {
        /// <summary>
        /// The extended ID is parsed and the overlay flag worked out once here; neither changes
        /// afterwards.
        /// </summary>
        public RecordingModel(CameraModel camera, string extendedRecordingId, QualityLevel qualityLevel,
            VideoTrackDto videoTrackDto, AudioTrackDto audioTrackDto, DateTime? start, DateTime? end,
            DateTime pageStart,
            DateTime pageEnd, bool isHidden) : base(camera, start, end, pageStart, pageEnd)
        {
            ExtendedRecordingId = ExtendedRecordingIdParser.Parse(extendedRecordingId);
            VideoTrackDto = videoTrackDto;
            AudioTrackDto = audioTrackDto;
            QualityLevel = qualityLevel;
            QualityLevelName = qualityLevel.GetQualityLevelName();
            HasRemovableOverlays = HasRemovableOverlay(camera, start, end, pageStart);
            IsHidden = isHidden;
        }

        public QualityLevel QualityLevel { get; }
        public ExtendedRecordingId ExtendedRecordingId { get; }
        public VideoTrackDto VideoTrackDto { get; }
        public AudioTrackDto AudioTrackDto { get; }
        public string QualityLevelName { get; }
        public bool HasRemovableOverlays { get; }
        public bool IsHidden { get; set; }

        public override string ToString()
        {
            return Txt.I($"{StartInPage.LogFormat()}-{EndInPage.LogFormat()} {QualityLevel}");
        }

        /// <summary>
        /// other must be a RecordingModel with the same quality level before the base span rules
        /// are tried.
        /// </summary>
        public override bool Equals(RecordingEventModelBase other)
        {
            return QualityLevel == (other as RecordingModel)?.QualityLevel && base.Equals(other);
        }

        /// <summary>
        /// Goes through the constructor, so the ID is parsed again from its InternalValue and the
        /// overlay flag recomputed; the current IsHidden value is carried over.
        /// </summary>
        public override object Clone()
        {
            return new RecordingModel(Camera, ExtendedRecordingId.InternalValue, QualityLevel, VideoTrackDto,
                AudioTrackDto, Start, End, PageStart, PageEnd, IsHidden);
        }

        private bool HasRemovableOverlay(CameraModel camera, DateTime? start, DateTime? end, DateTime pageStart)
        {
            // Uses the first known time: Start, then End, then PageStart, so a span open at both
            // ends is checked at the page start.
            var referenceTime = start ?? end ?? pageStart;
            return StreamServiceHelper.IsRemovableOverlayEnabled(camera.Capabilities.RemovableOverlayEnabledDtos,
                referenceTime);
        }
    }

    public class SelectionModel : IEquatable<SelectionModel>
    {
        public SelectionModel(EventType? eventType, DateTime start, DateTime end)
        {
            EventType = eventType;
            Start = start;
            End = end;
        }

        public EventType? EventType { get; }
        public DateTime Start { get; }
        public DateTime End { get; }

        public static bool operator ==(SelectionModel left, SelectionModel right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SelectionModel left, SelectionModel right)
        {
            return !Equals(left, right);
        }

        public bool Equals(SelectionModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A null EventType on either side acts as a wildcard, so a Motion selection from 10:00
            // to 10:05 equals an untyped selection of that range; Start and End must match
            // exactly.
            return (EventType == null || other.EventType == null || EventType == other.EventType) &&
                   Start.Equals(other.Start) && End.Equals(other.End);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SelectionModel)obj);
        }

        public override int GetHashCode()
        {
            // EventType is left out, since a null EventType matches any type.
            return Start.GetHashCode() * 397 ^ End.GetHashCode();
        }
    }
}
