/*
 * Turns timeline selections into export data. Equality and containment checks decide whether a
 * timeline event, recording or smart-search hit matches an existing export request. Request models
 * are converted to DTOs, and file-player attributes are built for a finished export.
 * CreateExportRequestParameters filters recordings that overlap the request window, crops them,
 * groups them by camera and clamped span, and builds one parameter set per group from the longest
 * covering recording plus its overlapping events, recordings and icons. DateTime extensions
 * (MaxOf, MinOf, Clamped, IsWithin, IsOverlappingRange) supply the clamping used throughout, and
 * the class keeps no state beyond trigger-name constants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.UI;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream.Private;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Data;
using Client.Recordings.SmartSearch;
using Client.Recordings.VideoRedaction;
using Newtonsoft.Json;
using AcsCore.Export;
using AcsCore.Export.Asf;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.VideoSourceHandling;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using TiltOrientationType = WindowsClientApi.Video.Cameras.TiltOrientationType;
using RecordingEventType = Client.Common.UI.Controls.TimeLine.EventType;
using AcsCore.Export;

namespace Client.Recordings.Export.Private
{
    static partial class ExportHelper
    {
        /// <summary>
        /// Trigger names written into export attributes by GetTriggerNameAttribute, one per mapped
        /// rule type.
        /// </summary>
        const string AcsManual = "ACS_Manual";
        const string AcsContinuous = "ACS_Continuous";
        const string AcsMotion = "ACS_MotionDetection";
        const string AcsExternal = "ACS_External";
        const string AcsFailover = "ACS_Failover";

        public static bool IsSameCameraAndEvent(ExportRequestModel left, ExportRequestModel right)
        {
            // Both requests need an event type and a main recording, so a request missing either
            // never matches, even when compared with itself.
            if (!IsEventAndRecordingModelExisting(left) || !IsEventAndRecordingModelExisting(right)) return false;
            // Cameras are compared with the == operator as declared for CameraModel.
            return left.EventType == right.EventType && left.Camera == right.Camera;
        }

        /// <summary>
        /// A request lacking its event type or a recording of its quality in range (as the export
        /// list's entries lacking either model).
        /// </summary>
        private static bool IsEventAndRecordingModelExisting(ExportRequestModel model)
        {
            // The null-conditional makes a null model count as lacking both, so it yields false
            // instead of throwing.
            return model?.EventType != null && model.Recording != null;
        }

        public static bool IsSameCamera(ExportRequestModel left, ExportRequestModel right)
        {
            // Requests without a chosen quality level never match. Neither argument is checked for
            // null here, so a null request throws.
            if (!left.QualityLevel.HasValue || !right.QualityLevel.HasValue) return false;
            return left.Camera == right.Camera;
        }

        /// <summary>
        /// Projects each request into the DTO sent for export and materialises the list
        /// immediately. ServerId.Value requires a server id, and a request without a camera sends
        /// id 0. Metadata JSON is produced only when requested and when conversion succeeds. With
        /// discardAlternativeEventsAndRecordings, the alternative recordings and events shrink to
        /// the main recording and the related event.
        /// </summary>
        public static IReadOnlyList<ExportRequestDto> Convert(
            IEnumerable<ExportRequestModel> requests,
            bool includeNotes,
            bool includeMetadataJson,
            bool discardAlternativeEventsAndRecordings = false) =>
            requests.Select(
                ex => new ExportRequestDto(
                    ex.ServerId.Value,
                    ex.Camera?.Id.Value ?? 0,
                    ex.Start,
                    ex.End,
                    ex.QualityLevel,
                    qualityLevels: ex.QualityLevels.Keys.ToList(),
                    ex.EventType.ConvertToRuleType(),
                    notes: includeNotes ? ex.Notes : null,
                    exportMetadataJson: includeMetadataJson &&
                                        Converter.TryConvertToExportMetadata(ex, out var exportMetadata)
                        ? JsonConvert.SerializeObject(exportMetadata)
                        : null,
                    mainRecording: ex.Recording != null ? Converter.ToExportRequestRecordingDto(ex.Recording) : null,
                    otherRecordings: discardAlternativeEventsAndRecordings
                        ? Converter.ToExportRequestRecordingDtos(ex.Recording)
                        : Converter.ToExportRequestRecordingDtos(ex.Recordings),
                    otherEvents: discardAlternativeEventsAndRecordings
                        ? Converter.ToExportRequestEventDtos(ex.GetRelatedEvent())
                        : Converter.ToExportRequestEventDtos(ex.Events),
                    icons: Converter.ToTimelineIconDtos(ex.Icons),
                    isAudioEnabled: ex.IsAudioEnabled,
                    showOverlays: ex.ShowOverlay,
                    audioTrackDto: ex.AudioTrackDto,
                    videoRedactionConfigurationDto: ex.VideoRedactionConfiguration.ToConfigurationDto(),
                    transcodingVideoEncodingFormat: (int) ex.TranscodingVideoEncodingFormat,
                    mediaContainerFormatDto: ex.MediaContainerFormat.ToMediaContainerFormatDto(),
                    exportShowcaseName: ex.EntityName,
                    exportShowcaseSnapshot: ToBytes(ex.Snapshot),
                    extendedStart: ex.ExtendedStart,
                    extendedEnd: ex.ExtendedEnd)).ToList();

        /// <summary>
        /// True when the export lies wholly inside the event's range, optionally narrowed by
        /// limits, on the same camera; two nulls count as the same, one null as different.
        /// </summary>
        public static bool IsSameOrLarger(ExportRequestModel export, RecordingEventModelBase ev,
            DateTime? limitStart, DateTime? limitEnd)
        {
            if (ev == null && export == null) return true;
            if (ev == null || export == null) return false;

            // Compare based on assumed intended start/end. In case of adjusted event start or end overlap, use those instead.

            DateTime start, end;
            // Limits apply only when both are given: the start becomes the later of limitStart and
            // the event start, the end the earlier of the two ends. Example: event 10:00–10:30
            // with limits 10:05–10:40 gives 10:05–10:30, so an export of 10:06–10:20 matches but
            // one of 10:00–10:20 does not.
            if (limitStart != null && limitEnd != null)
            {
                start = limitStart >= ev.StartInPage ? limitStart.Value : ev.StartInPage;
                end = limitEnd <= ev.EndInPage ? limitEnd.Value : ev.EndInPage;
            }
            else
            {
                start = ev.StartInPage;
                end = ev.EndInPage;
            }

            // A real EventModel must also match the event type; any other RecordingEventModelBase
            // is checked by camera and range only.
            return ev is EventModel evModel
                ? (export.EventType == evModel.EventType &&
                   export.Camera == evModel.Camera
                   && export.Start >= start &&
                   export.End <= end)
                : (export.Camera == ev.Camera &&
                   export.Start >= start &&
                   export.End <= end);
        }

        public static bool IsSame(ExportRequestModel export, SmartSearchResultModel smart)
        {
            if (export == null && smart == null) return true;
            if (export == null || smart == null) return false;

            // The export must cover the hit's own span yet stay inside its export span:
            // ExportStart ≤ export.Start ≤ Start and End ≤ export.End ≤ ExportEnd. Example: a hit
            // at 10:01–10:02 with export span 10:00–10:03 matches an export of 10:00–10:02:30 but
            // not one of 10:01:30–10:02.
            return export.Camera == smart.Camera &&
                   export.Start <= smart.Start && export.Start >= smart.ExportStart &&
                   export.End >= smart.End && export.End <= smart.ExportEnd;
        }

        public static TelvonexExportAttributes GetExportAttributes(ExportRequestDto recording, CameraModel camera,
            bool includeNotes)
        {
            // The video transform in effect at the recording's start time decides the dewarp or
            // stitching data.
            var vt = StreamServiceHelper.TryGetVideoTransform(camera.Capabilities.VideoTransforms, recording.Start);

            FilePlayerDewarpAttributes? distortion = null;
            // Defaults used when there is no transform or it is neither dewarp nor stitching: no
            // distortion, ceiling tilt, no transform table.
            var tiltOrientation = FilePlayerTiltOrientation.Ceiling;
            byte[] transform = null;
            switch (vt)
            {
                case VideoDewarpTransform dewarp:
                    distortion = new FilePlayerDewarpAttributes(
                        dewarp.RadialDistortionX,
                        dewarp.RadialDistortionY,
                        dewarp.RadialDistortionZ);
                    tiltOrientation = GetTiltOrientation(dewarp.TiltOrientationType);
                    break;
                case VideoStitchingTransform stitch:
                    transform = stitch.RawTransformTable;
                    break;
            }

            var trigger = GetTriggerNameAttribute(recording.RuleType);

            // The second argument joins the camera id and device MAC address. Times are converted
            // to UTC, and End.Value throws if the request has no end.
            return new TelvonexExportAttributes(
                camera.VideoView?.Token,
                $"{camera.Id}-{camera.Device.MacAddress}",
                camera.Name,
                tiltOrientation,
                trigger,
                recording.Start.ToUniversalTime(),
                recording.End.Value.ToUniversalTime(),
                distortion,
                transform,
                includeNotes ? recording.Notes : null,
                recording.IsAudioEnabled,
                recording.ShowOverlays,
                ToFilePlayerQuality(recording.QualityLevel));
        }

        public static AsfDigitalSignatureAttributes GetAsfSignatureAttributes(string signature)
        {
            // A null signature yields null attributes rather than an empty signature.
            return signature == null ? null : new AsfDigitalSignatureAttributes(signature);
        }

        public static DateTime GetRecordingStartTime(EventModel eventModel,
            IEnumerable<RecordingModel> recordings, DateTime? limitStart)
        {
            // Result is the latest of the event start, the latest recording start and limitStart.
            // Example: event 10:00, recordings starting 09:50 and 10:02, limit 10:01 gives 10:02.
            // Max throws on an empty recordings sequence.
            var start = eventModel.StartInPage;

            var recordingsStart = recordings.Max(r => r.StartInPage);

            if (recordingsStart > start)
                start = recordingsStart;

            if (limitStart != null)
                start = limitStart.Value <= start ? start : limitStart.Value;

            return start;
        }

        public static DateTime GetRecordingEndTime(EventModel eventModel,
            IEnumerable<RecordingModel> recordings, DateTime endDate, DateTime? limitEnd)
        {
            // Mirror of the start rule: the earliest of the event's real end for endDate, the
            // earliest recording end and limitEnd. Min throws on an empty recordings sequence.
            var end = eventModel.GetRealEnd(endDate);

            var recordingsEnd = recordings.Min(r => r.EndInPage);

            if (recordingsEnd < end)
                end = recordingsEnd;

            if (limitEnd != null)
                end = limitEnd.Value >= end ? end : limitEnd.Value;

            return end;
        }

        /// <summary>
        /// The lower bound is applied first, so when min is later than max the result is max.
        /// </summary>
        public static DateTime Clamped(this DateTime value, DateTime min, DateTime max)
            => value.MaxOf(min).MinOf(max);

        public static DateTime MaxOf(this DateTime value, DateTime min)
            => min > value ? min : value;

        public static DateTime MinOf(this DateTime value, DateTime max)
            => max < value ? max : value;

        /// <summary>
        /// A null bound means no bound, and the value is returned unchanged.
        /// </summary>
        public static DateTime MaxOf(this DateTime value, DateTime? min)
            => min == null ? value : MaxOf(value, min.Value);

        public static DateTime MinOf(this DateTime value, DateTime? max)
            => max == null ? value : MinOf(value, max.Value);

        /// <summary>
        /// Either bound being null counts as unbounded, so the result is true; otherwise both ends
        /// are inclusive.
        /// </summary>
        public static bool IsWithin(this DateTime pos, DateTime? start, DateTime? end)
            => start == null || end == null || (pos >= start && pos <= end);

        /// <summary>
        /// Half-open overlap test: the range either begins before left and ends after it, or begins
        /// inside [left, right). Ranges that only touch do not overlap, so 09:00–10:00 against
        /// 10:00–11:00 is false while 09:00–10:01 is true.
        /// </summary>
        public static bool IsOverlappingRange(DateTime start, DateTime end, DateTime left, DateTime right) =>
            start < left && end > left || start >= left && start < right;

        public static IEnumerable<ExportRequestParameters> CreateExportRequestParameters(
            DateTime requestStart, DateTime requestEnd,
            DateTime extendedRequestStart, DateTime extendedRequestEnd,
            DateTime endDate,
            IEnumerable<EventModel> eventModels,
            IEnumerable<RecordingModel> recordingModels,
            IEnumerable<TimelineIcon> timelineIcons)
        {
            // recordingModels is enumerated here, in the log loop and again by the query below.
            Log.Debug($"Creating export parameters from {recordingModels.Count()} recording models:");
            foreach (var r in recordingModels)
                Log.Debug(r.Camera + " " + r);

            // Keeps recordings that overlap the request window and crops each one to the extended
            // window, capped at endDate. They are grouped by camera and by the cropped span
            // clamped into the request window. Recordings of different quality over the same span
            // therefore form one group, giving one parameter set with their distinct quality
            // levels and the first audio track found.
            var exportParameters =
                from recording in recordingModels
                where IsOverlappingRange(recording.StartInPage, recording.GetRealEnd(endDate), requestStart, requestEnd)
                select (RecordingModel) recording.Crop(extendedRequestStart, extendedRequestEnd.MinOf(endDate))
                into rec
                group rec by new {RealStart = rec.StartInPage.MaxOf(requestStart), RealEnd = rec.GetRealEnd(endDate).MinOf(requestEnd), rec.Camera}
                into recGroup
                select CreateExportRequestParameters(
                    recGroup.Key.RealStart, recGroup.Key.RealEnd,
                    extendedRequestStart, extendedRequestEnd,
                    endDate,
                    recGroup.Key.Camera,
                    recGroup.Select(r => r.QualityLevel).Distinct(),
                    recGroup.FirstOrDefault(r => r.AudioTrackDto != null)?.AudioTrackDto,
                    eventModels, recordingModels, timelineIcons);

            // The query is lazy, so Count runs it in full, and the returned query runs again,
            // building new parameter objects, each time a caller enumerates it.
            Log.Debug($"{exportParameters.Count()} export parameters created.");

            return exportParameters;
        }

        static FilePlayerQuality ToFilePlayerQuality(QualityLevel? recordingQualityLevel)
        {
            // A null level and any unmapped level fall back to High (the original).
            switch (recordingQualityLevel)
            {
                // A null level and any level not listed here fall through to the return after the
                // switch.
                case QualityLevel.Full:
                    return FilePlayerQuality.High;
                case QualityLevel.Medium:
                    return FilePlayerQuality.Medium;
                case QualityLevel.Low:
                    return FilePlayerQuality.Low;
            }

            return FilePlayerQuality.High;
        }

        static FilePlayerTiltOrientation GetTiltOrientation(TiltOrientationType tiltOrientationType)
        {
            switch (tiltOrientationType)
            {
                case TiltOrientationType.Desk:
                    return FilePlayerTiltOrientation.Desk;
                case TiltOrientationType.Wall:
                    return FilePlayerTiltOrientation.Wall;
                case TiltOrientationType.Ceiling:
                    return FilePlayerTiltOrientation.Ceiling;
                default:
                    // An unknown orientation throws the exception built by Asserter.FailException
                    // instead of falling back to a default.
                    throw Asserter.FailException(Txt.I($"Unrecognized tile orientation: {tiltOrientationType}"));
            }
        }

        /// <summary>
        /// Builds the parameters for one grouped camera span; the extended bounds passed in are the
        /// outer limits, and the chosen recording narrows them.
        /// </summary>
        static ExportRequestParameters CreateExportRequestParameters(
            DateTime requestStart,
            DateTime requestEnd,
            DateTime maxExtendedRequestStart, DateTime minExtendedRequestEnd,
            DateTime endDate,
            CameraModel camera,
            IEnumerable<QualityLevel> qualityLevels,
            AudioTrackDto audioTrack,
            IEnumerable<EventModel> events,
            IEnumerable<RecordingModel> recordings,
            IEnumerable<TimelineIcon> icons)
        {
            // Select recordings corresponding to camera, range and include only the crop overlapping recording.
            var recording = recordings.Where(r => r.Camera == camera)
                .Where(r => r.IsRangeInside(requestStart, requestEnd))
                .OrderByDescending(r => r.Duration).FirstOrDefault();

            // The extended window is narrowed to the chosen recording. Example: recording
            // 09:58–10:20 with extended bounds 09:55–10:25 gives 09:58–10:20.
            var extendedRequestStart = recording.StartInPage.MaxOf(maxExtendedRequestStart);
            var extendedRequestEnd = recording.GetRealEnd(endDate).MinOf(minExtendedRequestEnd);

            // Events and recordings are filtered by camera and overlap and cropped to the narrowed
            // window; both queries are deferred until the parameters enumerate them.
            var exportEvents = events
                .Where(e => e.Camera == camera)
                .Where(e => IsOverlappingRange(e.StartInPage, e.GetRealEnd(endDate), extendedRequestStart, extendedRequestEnd)).Select(e =>
                    (EventModel) e.Crop(extendedRequestStart, extendedRequestEnd));

            var exportRecordings = recordings
                .Where(r => r.Camera == camera)
                .Where(r => IsOverlappingRange(r.StartInPage, r.GetRealEnd(endDate), extendedRequestStart, extendedRequestEnd)).Select(r =>
                    (RecordingModel) r.Crop(extendedRequestStart, extendedRequestEnd));

            // Icons are matched by the camera's database id and by a position inside the window,
            // with both ends inclusive.
            var exportIcons = icons.Where(i =>
                i.CameraId?.DatabaseId == camera.Id && i.Position >= extendedRequestStart &&
                i.Position <= extendedRequestEnd);

            return new ExportRequestParameters(camera,
                qualityLevels.AsReadOnly(),
                exportIcons,
                audioTrack,
                requestStart, requestEnd, endDate,
                null, null,
                extendedRequestStart, extendedRequestEnd, exportEvents, exportRecordings);
        }

        static string GetTriggerNameAttribute(RuleType? ruleType)
        {
            // A null rule type gives the same empty trigger name as an unmapped one.
            if (ruleType == null) return string.Empty;

            switch (ruleType)
            {
                case RuleType.Manual:
                    return AcsManual;
                case RuleType.Continuous:
                    return AcsContinuous;
                // Both motion kinds map to the same trigger.
                case RuleType.Motion:
                case RuleType.MotionDetectionEvent:
                    return AcsMotion;
                case RuleType.External:
                    return AcsExternal;
                case RuleType.FailOver:
                    return AcsFailover;
                default:
                    return string.Empty;
            }
        }

        static byte[] ToBytes(BitmapSource source)
        {
            // Without a snapshot no bytes are sent.
            if (source == null) return null;

            // The snapshot is encoded as a single-frame JPEG at the encoder's highest quality
            // setting.
            var jpgEncoder = new JpegBitmapEncoder {QualityLevel = 100};

            // The using declaration disposes the stream when the method returns, after ToArray has
            // copied its contents.
            using var stream = new MemoryStream();
            jpgEncoder.Frames.Add(BitmapFrame.Create(source));
            jpgEncoder.Save(stream);
            return stream.ToArray();
        }
    }
}
