/*
 * Maps between rule types and timeline event types, and turns one camera's recorded media and
 * event block DTOs into timeline models bound to a page window. The two enum conversions are not
 * exact inverses: a null rule type becomes Continuous, which maps back to Scheduled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;
using WindowsClientApi.Services.EventCategories;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.VideoSourceHandling.Events;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Common.UI.Controls.TimeLine
{
    public static class TimelineConverter
    {
        /// <summary>
        /// Both null and Scheduled give Continuous; any value without a case throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static EventType ConvertToEventType(RuleType? ruleType)
        {
            switch (ruleType)
            {
                case null:
                    return EventType.Continuous;
                case RuleType.Alarm:
                    return EventType.Event;
                case RuleType.Manual:
                    return EventType.Manual;
                case RuleType.Scheduled:
                    return EventType.Continuous;
                case RuleType.Motion:
                    return EventType.Motion;
                case RuleType.External:
                    return EventType.External;
                case RuleType.FailOver:
                    return EventType.FailOver;
                case RuleType.Object:
                    return EventType.Object;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ruleType));
            }
        }

        /// <summary>
        /// A null event type is treated like Continuous and gives Scheduled; unlisted values throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static RuleType ConvertToRuleType(this EventType? eventType)
        {
            switch (eventType)
            {
                case null:
                    return RuleType.Scheduled;
                case EventType.External:
                    return RuleType.External;
                case EventType.FailOver:
                    return RuleType.FailOver;
                case EventType.Event:
                    return RuleType.Alarm;
                case EventType.Motion:
                    return RuleType.Motion;
                case EventType.Manual:
                    return RuleType.Manual;
                case EventType.Continuous:
                    return RuleType.Scheduled;
                case EventType.Object:
                    return RuleType.Object;
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventType));
            }
        }

        public static IReadOnlyList<EventModel> ToEventModels(this IDictionary<int, RecordedEventType> eventTypes, CameraModel camera, IReadOnlyList<RecordedDurationEventDto> cameraEventBlocksDtos, DateTime pageStart, DateTime pageEnd)
        {
            // Keeps only blocks whose Type is a key in eventTypes, dropping the rest without error
            // and keeping input order; each kept block gets the looked-up RecordedEventType plus
            // the shared camera and page bounds.
            return cameraEventBlocksDtos.Where(dto => eventTypes.ContainsKey(dto.Type)).Select(dto =>
                    new EventModel(dto.Id.Id, camera, eventTypes[dto.Type],
                        dto.Start, dto.End, pageStart, pageEnd, dto.TriggerType, dto.EventCategories,
                        dto.CoordinatesOn, dto.CoordinatesOff, dto.Description, dto.IsHidden))
                .ToList();
        }

        public static IReadOnlyList<RecordingModel> ToRecordingModels(CameraModel camera,
            IReadOnlyList<RecordedMediaDto> cameraRecordedMediaDtos, DateTime pageStart, DateTime pageEnd)
        {
            // ToList builds the models once, so the ID parsing and overlay check in each
            // constructor do not rerun on every enumeration.
            return cameraRecordedMediaDtos
                .Select(dto => ToRecordingModel(camera, dto, pageStart, pageEnd))
                .ToList();
        }

        public static RecordingModel ToRecordingModel(CameraModel camera,
            RecordedMediaDto cameraRecordedMediaDto, DateTime pageStart, DateTime pageEnd)
        {
            // A missing quality level falls back to default(QualityLevel).
            return new RecordingModel(camera, cameraRecordedMediaDto.ExtendedRecordingId,
                cameraRecordedMediaDto.QualityLevel ?? default,
                cameraRecordedMediaDto.VideoTrack, cameraRecordedMediaDto.AudioTrack, cameraRecordedMediaDto.Start,
                cameraRecordedMediaDto.End,
                pageStart, pageEnd, cameraRecordedMediaDto.IsHidden);
        }
    }
}
