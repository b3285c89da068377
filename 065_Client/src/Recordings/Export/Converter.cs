/*
 * Translates between the client's playback models and the export request DTOs in both directions,
 * and builds the metadata attached to video exports. Model-to-DTO methods copy the page-relative
 * StartInPage/EndInPage range. DTO-to-model methods take a CameraModel from the caller and feed
 * the DTO's Start and End into both time-range pairs of each model constructor. Timeline icons
 * survive the round trip only through the IconType string: ToExportRequestTimelineIconDto writes
 * it and ToTimelineIcon switches on it, so the two must stay in step. Null handling differs by
 * direction: single-model overloads give an empty list, DTO-list overloads give null, and
 * model-list overloads have no null check.
 */
namespace Client.Recordings.Export
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;

    using Telvonex.Core.Contracts;

    using Client.Common.Cache.Bookmark;
    using Client.Common.Cache.BodyWornMetadata;
    using Client.Common.Cameras.Data;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Recordings.Data;
    using Client.Themes;
    using Client.Views.Tab.Playback.Settings;

    using AcsCore.Export;

    using WindowsClientApi.Video.Recording;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Bookmarks;
    using AcsCore.Export;
    using Telvonex.MediaStreaming;
    using static Telvonex.MediaStreaming.MetadataJson;
    using WindowsClientApi.VideoSourceHandling.Events;

    internal static class Converter
    {
        /// <summary>
        /// Any value outside the three handled members, such as an integer cast to the enum, throws
        /// the exception built by Asserter.FailException with the value in its message.
        /// </summary>
        public static MediaContainerFormat ToMediaContainerFormat(this MediaContainerFormatDto dto)
        {
            switch (dto)
            {
                case MediaContainerFormatDto.Mp4:
                    return MediaContainerFormat.Mp4;
                case MediaContainerFormatDto.Webm:
                    return MediaContainerFormat.Webm;
                case MediaContainerFormatDto.Avi:
                    return MediaContainerFormat.Avi;
                default:
                    throw Asserter.FailException("Unknown container format {0}", dto);
            }
        }

        /// <summary>
        /// Inverse of ToMediaContainerFormat. Both switches cover Mp4, Webm and Avi, so a new
        /// format has to be added to each before it can round-trip.
        /// </summary>
        public static MediaContainerFormatDto ToMediaContainerFormatDto(this MediaContainerFormat dto)
        {
            switch (dto)
            {
                case MediaContainerFormat.Mp4:
                    return MediaContainerFormatDto.Mp4;
                case MediaContainerFormat.Webm:
                    return MediaContainerFormatDto.Webm;
                case MediaContainerFormat.Avi:
                    return MediaContainerFormatDto.Avi;
                default:
                    throw Asserter.FailException("Unknown container format {0}", dto);
            }
        }

        /// <summary>
        /// A null model yields an empty list rather than null, so callers can enumerate the result
        /// without a check; otherwise the list holds exactly one DTO.
        /// </summary>
        public static IReadOnlyList<ExportRequestRecordingDto> ToExportRequestRecordingDtos(RecordingModel recordingModel)
        {
            if (recordingModel is null)
            {
                return new List<ExportRequestRecordingDto>();
            }

            return new List<ExportRequestRecordingDto>() { ToExportRequestRecordingDto(recordingModel) };
        }

        /// <summary>
        /// There is no null check here, so a null sequence makes Select throw
        /// ArgumentNullException; ToList runs every conversion immediately.
        /// </summary>
        public static IReadOnlyList<ExportRequestRecordingDto> ToExportRequestRecordingDtos(IEnumerable<RecordingModel> recordingModels)
        {
            return recordingModels.Select(r =>
            {
                return ToExportRequestRecordingDto(r);
            }).ToList();
        }

        /// <summary>
        /// Returns null, not an empty list, for null input; every rebuilt recording is attached to
        /// the same cameraModel.
        /// </summary>
        public static IReadOnlyList<RecordingModel> ToRecordingModels(IEnumerable<ExportRequestRecordingDto> recordingModels, CameraModel cameraModel)
        {
            if (recordingModels is null)
            {
                return null;
            }

            return recordingModels.Select(e => 
            {
                return ToRecordingModel(e, cameraModel);
            }).ToList();
        }

        /// <summary>
        /// Same contract as the single-recording overload: null gives an empty list, otherwise a
        /// one-element list.
        /// </summary>
        public static IReadOnlyList<ExportRequestEventDto> ToExportRequestEventDtos(EventModel eventModel)
        {
            if (eventModel is null)
            {
                return new List<ExportRequestEventDto>();
            }

            return new List<ExportRequestEventDto>() { ToExportRequestEventDto(eventModel) };
        }

        /// <summary>
        /// A null sequence throws from Select; the list is built eagerly.
        /// </summary>
        public static IReadOnlyList<ExportRequestEventDto> ToExportRequestEventDtos(IEnumerable<EventModel> eventModels)
        {
            return eventModels.Select(e =>
            {
                return ToExportRequestEventDto(e);
            }).ToList();
        }

        /// <summary>
        /// Null input gives null; all events share the given cameraModel.
        /// </summary>
        public static IReadOnlyList<EventModel> ToEventModels(IEnumerable<ExportRequestEventDto> eventModels, CameraModel cameraModel)
        {
            if (eventModels is null)
            {
                return null;
            }

            return eventModels.Select(e =>
            {
                return ToEventModel(e, cameraModel);
            }).ToList();
        }

        /// <summary>
        /// Each icon becomes a DTO and null results are dropped. An icon that is neither a bookmark
        /// nor body-worn metadata still produces a DTO, with IconType "TimelineIcon".
        /// </summary>
        public static IReadOnlyList<ExportRequestTimelineIconDto> ToTimelineIconDtos(IEnumerable<TimelineIcon> timelineIcons)
        {
            return timelineIcons
                .Select(i => ToExportRequestTimelineIconDto(i))
                .Where(i => i != null)
                .ToList();
        }

        /// <summary>
        /// Null input gives null. DTOs whose IconType ToTimelineIcon does not recognise come back
        /// null and are filtered out, so DTOs typed "BookmarkInfo", "TimelineIcon" and
        /// "BodyWornMetadataInfo" produce two icons.
        /// </summary>
        public static IReadOnlyList<TimelineIcon> ToTimelineIcons(IRecordingUserSettings recordingUserSettings, IThemeImageCache themeImageCache, IEnumerable<ExportRequestTimelineIconDto> timelineIconsDtos, CameraModel cameraModel)
        {
            if (timelineIconsDtos is null)
            {
                return null;
            }

            return timelineIconsDtos
                .Select(i => ToTimelineIcon(recordingUserSettings, themeImageCache, i, cameraModel))
                .Where(i => i != null)
                .ToList();
        }

        /// <summary>
        /// The event id is fixed at 0 and the final flag is false. The DTO's Start and End are
        /// passed as both range pairs, and the event type is rebuilt from the DTO's
        /// RecordedEventType.
        /// </summary>
        public static EventModel ToEventModel(ExportRequestEventDto exportRequestEvent, CameraModel cameraModel)
        {
            return new EventModel(
                0, 
                cameraModel, 
                new RecordedEventType(exportRequestEvent.RecordedEventType), 
                exportRequestEvent.Start, 
                exportRequestEvent.End, 
                exportRequestEvent.Start, 
                exportRequestEvent.End, 
                exportRequestEvent.TriggerType,
                exportRequestEvent.EventCategories,
                exportRequestEvent.CoordinatesOn,
                exportRequestEvent.CoordinatesOff,
                exportRequestEvent.Description,
                false);
        }

        /// <summary>
        /// Only the page-relative range is exported. The event type is flattened into a
        /// RecordedEventTypeDto, with its color turned into text using the invariant culture so the
        /// string does not vary with the user's locale.
        /// </summary>
        public static ExportRequestEventDto ToExportRequestEventDto(EventModel eventModel)
        {
            return new ExportRequestEventDto(
                eventModel.StartInPage,
                eventModel.EndInPage,
                new RecordedEventTypeDto(eventModel.RecordedEventType.Id, eventModel.RecordedEventType.Name, eventModel.RecordedEventType.Title, eventModel.RecordedEventType.Description, eventModel.RecordedEventType.Color.ToString(CultureInfo.InvariantCulture)),
                eventModel.TriggerType,
                eventModel.EventCategories,
                eventModel.CoordinatesOn,
                eventModel.CoordinatesOff,
                eventModel.Description);
        }

        /// <summary>
        /// Mirrors ToEventModel: the extended id, quality level and track DTOs come straight from
        /// the DTO, Start and End fill both range pairs, and the final flag is false.
        /// </summary>
        public static RecordingModel ToRecordingModel(ExportRequestRecordingDto exportRequestRecording, CameraModel cameraModel)
        {
            return new RecordingModel(
                cameraModel,
                exportRequestRecording.ExtendedRecordingId,
                exportRequestRecording.QualityLevel,
                exportRequestRecording.VideoTrackDto,
                exportRequestRecording.AudioTrackDto,
                exportRequestRecording.Start,
                exportRequestRecording.End,
                exportRequestRecording.Start,
                exportRequestRecording.End,
                false);
        }

        /// <summary>
        /// Stores the InternalValue of the extended recording id together with the page-relative
        /// range, quality level and track DTOs.
        /// </summary>
        public static ExportRequestRecordingDto ToExportRequestRecordingDto(RecordingModel recordingModel)
        {
            return new ExportRequestRecordingDto(
                recordingModel.ExtendedRecordingId.InternalValue,
                recordingModel.StartInPage,
                recordingModel.EndInPage,
                recordingModel.QualityLevel,
                recordingModel.VideoTrackDto,
                recordingModel.AudioTrackDto);
        }

        public static TimelineIcon ToTimelineIcon(IRecordingUserSettings recordingUserSettings, IThemeImageCache themeImageCache, ExportRequestTimelineIconDto timelineIconDto, CameraModel cameraModel)
        {
            // The switch is an exact, case-sensitive string match against the names written by
            // ToExportRequestTimelineIconDto. Any other value, including "TimelineIcon", returns
            // null for the caller to filter out.
            switch (timelineIconDto.IconType)
            {
                case "BookmarkInfo":
                    return new BookmarkInfo(themeImageCache, timelineIconDto, cameraModel);
                case "BodyWornMetadataInfo":
                    return new BodyWornMetadataInfo(recordingUserSettings, themeImageCache, timelineIconDto, cameraModel);
                default:
                    return null;
            }
        }

        public static ExportRequestTimelineIconDto ToExportRequestTimelineIconDto(TimelineIcon timelineIcon)
        {
            // IconType starts as "TimelineIcon" and stays that way for icons of any other subtype,
            // which ToTimelineIcon later maps to null.
            ExportRequestTimelineIconDto exportRequestTimelineIconDto = new ExportRequestTimelineIconDto(timelineIcon.Position, "TimelineIcon");

            // Bookmarks carry name, description, creation date and lock state; the early return
            // keeps the body-worn branch from running.
            BookmarkInfo bookmark = timelineIcon as BookmarkInfo;
            if (bookmark is not null)
            {
                exportRequestTimelineIconDto.IconType = "BookmarkInfo";
                exportRequestTimelineIconDto.Name = bookmark.Name;
                exportRequestTimelineIconDto.Description = bookmark.Description;
                exportRequestTimelineIconDto.CreationDate = bookmark.CreationDate;
                exportRequestTimelineIconDto.IsRecordingLocked = bookmark.IsRecordingLocked;
                return exportRequestTimelineIconDto;
            }            

            BodyWornMetadataInfo bodyWornMetadataInfo = timelineIcon as BodyWornMetadataInfo;
            if (bodyWornMetadataInfo is not null)
            {
                // Body-worn metadata sets no Name; it copies the description, activation type, GPS
                // coordinates, event categories and audit trail.
                exportRequestTimelineIconDto.IconType = "BodyWornMetadataInfo";
                exportRequestTimelineIconDto.Description = bodyWornMetadataInfo.Description;
                exportRequestTimelineIconDto.ActivationType = bodyWornMetadataInfo.ActivationType;
                exportRequestTimelineIconDto.GpsCoordinatesOn = bodyWornMetadataInfo.GpsCoordinatesOn;
                exportRequestTimelineIconDto.GpsCoordinatesOff = bodyWornMetadataInfo.GpsCoordinatesOff;
                exportRequestTimelineIconDto.EventCategories = bodyWornMetadataInfo.EventCategories;
                exportRequestTimelineIconDto.AuditTrail = bodyWornMetadataInfo.AuditTrail;
                return exportRequestTimelineIconDto;
            }

            return exportRequestTimelineIconDto;
        }

        /// <summary>
        /// Returns false and leaves exportMetadata null for snapshots and for exports with no event
        /// or icon in range. A true result means at least one of the two collections is set.
        /// </summary>
        public static bool TryConvertToExportMetadata(ExportRequestModel exportRequest, out ExportMetadata exportMetadata)
        {
            exportMetadata = null;

            // Only interested in video exports
            if (exportRequest.IsSnapshot)
            {
                return false;
            }

            // Only include metadata inside the export time range and export video range
            var durationEvents = exportRequest.Events
                .Where(e => ExportRequestHelper.IsOverlappingRange(e, exportRequest.Start, exportRequest.End.Value))
                .Select(e => ToEventJson(e))
                .ToList();
            // Icons are single positions, so they use IsInsideRange, whereas events span a range
            // and use IsOverlappingRange. Both are then mapped through the ToEventJson overloads.
            var pulseEvents = exportRequest.Icons
                .Where(i => ExportRequestHelper.IsInsideRange(i, exportRequest.Start, exportRequest.End.Value))
                .Select(i => ToEventJson(i)).ToList();

            if (!durationEvents.Any() && !pulseEvents.Any())
            {
                return false;
            }

            // An empty list becomes null rather than an empty collection: two events and no icons
            // give DurationEvents of two and PulseEvents null.
            exportMetadata = new ExportMetadata()
            {
                DurationEvents = durationEvents.Any() ? new Collection<DurationEvent>(durationEvents) : null,
                PulseEvents = pulseEvents.Any() ? new Collection<PulseEvent>(pulseEvents) : null
            };
            return true;
        }

        /// <summary>
        /// Field names change on the way out: TriggerType becomes ActivationType and
        /// CoordinatesOn/Off become GpsCoordinatesOn/Off. Times are the page-relative StartInPage
        /// and EndInPage.
        /// </summary>
        public static DurationEvent ToEventJson(EventModel eventModel)
        {
            return new DurationEvent()
            {
                Start = eventModel.StartInPage,
                End = eventModel.EndInPage,
                Type = eventModel.EventTypeName,
                Description = eventModel.Description,
                ActivationType = eventModel.TriggerType,
                GpsCoordinatesOn = eventModel.CoordinatesOn,
                GpsCoordinatesOff = eventModel.CoordinatesOff,
                EventCategories = eventModel.EventCategories
            };
        }

        /// <summary>
        /// Every icon gets its Position as Time and its FilterType as Type. Only bookmarks add Name
        /// and Description, so body-worn icons export neither.
        /// </summary>
        public static PulseEvent ToEventJson(TimelineIcon timelineIcon)
        {
            var pulseEvent = new PulseEvent()
            {
                Time = timelineIcon.Position,
                Type = timelineIcon.FilterType,
            };

            if (timelineIcon is BookmarkInfo bookmark)
            {
                pulseEvent.Name = bookmark.Name;
                pulseEvent.Description = bookmark.Description;
            }

            return pulseEvent;
        }
    }
}
