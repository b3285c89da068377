/*
 * Carries the immutable set of inputs for an export request, in one of three forms set by its
 * constructors. The first is a time-range export with quality levels, timeline icons, audio,
 * events and recordings. The second is a single-frame snapshot tied to a camera. The third is a
 * snapshot tied only to a name and server, with no camera. Every value is fixed at construction
 * and exposed read-only. The server id falls back to the camera's own when none is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recordings.Data
{
    public class ExportRequestParameters
    {
        private readonly EventType? eventType;
        private readonly DateTime? end;

        /// <summary>
        /// Time-range export. When extendedStart or extendedEnd are omitted they default to start
        /// and end, so the padded window collapses to the requested range, e.g. start 10:00 with no
        /// extendedStart gives ExtendedStart 10:00. The serverId fallback reads camera.ServerId, so
        /// camera must be non-null unless serverId is passed.
        /// </summary>
        public ExportRequestParameters(CameraModel camera, IReadOnlyList<QualityLevel> qualityLevels, IEnumerable<TimelineIcon> icons, AudioTrackDto audioTrackDto,
            DateTime start, DateTime end, DateTime endDate, EventType? eventType = null, ServerId? serverId = null, DateTime? extendedStart = null,
            DateTime? extendedEnd = null, IEnumerable<EventModel> events = null, IEnumerable<RecordingModel> recordings = null)
        {
            Camera = camera;
            ServerId = serverId ?? camera.ServerId;
            this.eventType = eventType;
            QualityLevels = qualityLevels;
            Icons = icons;
            AudioTrackDto = audioTrackDto;
            ExtendedStart = extendedStart ?? start;
            Start = start;
            ExtendedEnd = extendedEnd ?? end;
            this.end = end;
            EndDate = endDate;
            Snapshot = null;
            Events = events;
            Recordings = recordings;
        }

        /// <summary>
        /// Snapshot form: Start and EndDate both equal time and End stays null. ExtendedStart is
        /// left at default(DateTime) and ExtendedEnd at null. Events and Recordings are also null,
        /// while QualityLevels and Icons are empty rather than null.
        /// </summary>
        public ExportRequestParameters(CameraModel camera, DateTime time, BitmapSource snapshot, ServerId? serverId = null)
        {
            Camera = camera;
            ServerId = serverId ?? camera.ServerId;
            eventType = null;
            QualityLevels = new List<QualityLevel>();
            Icons = Enumerable.Empty<TimelineIcon>();
            AudioTrackDto = null;
            Start = time;
            end = null;
            Snapshot = snapshot;
            EndDate = time;
        }

        /// <summary>
        /// Same snapshot shape as the camera form, but Camera stays null and EntityName carries the
        /// identity instead, so the serverId argument is required.
        /// </summary>
        public ExportRequestParameters(string name, DateTime time, BitmapSource snapshot, ServerId serverId)
        {
            EntityName = name;
            ServerId = serverId;
            eventType = null;
            QualityLevels = new List<QualityLevel>();
            Icons = Enumerable.Empty<TimelineIcon>();
            AudioTrackDto = null;
            Start = time;
            end = null;
            Snapshot = snapshot;
            EndDate = time;
        }

        public CameraModel Camera { get; }
        public string EntityName { get; }
        public ServerId? ServerId { get; }

        public DateTime ExtendedStart { get; }

        public DateTime Start { get; }

        public DateTime? ExtendedEnd { get; }

        /// <summary>
        /// Null for both snapshot forms; EndDate is set by every constructor, so it can be read
        /// without a null check.
        /// </summary>
        public DateTime? End => end;

        public DateTime EndDate { get; }

        public BitmapSource Snapshot { get; }

        public EventType? EventType => eventType;
        public IReadOnlyList<QualityLevel> QualityLevels { get;  }
        public IEnumerable<TimelineIcon> Icons { get; }
        public AudioTrackDto AudioTrackDto { get; }
        public IEnumerable<EventModel> Events { get; }
        public IEnumerable<RecordingModel> Recordings { get; }
    }
}
