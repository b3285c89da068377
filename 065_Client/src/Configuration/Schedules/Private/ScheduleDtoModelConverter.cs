/*
 * Converts schedules between the service DTO class hierarchy and the client's editable
 * ScheduleModel, in both directions, using only static, stateless methods. Reading,
 * ToScheduleModels sends each DTO through ToScheduleModel, which takes the schedule type from the
 * DTO's runtime class, copies slots and ranges into new concurrent observable collections, fills
 * in missing week slots and keeps linked main or override schedules as id and name only. Writing,
 * ToScheduleDto rebuilds the matching DTO subclass, drops week slots without ranges and sends
 * linked schedules back as empty shells.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.Services.RuleHandling.Schedule;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Schedules.Models;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Schedules.Dtos;
using ScheduleDto = WindowsClientApi.Services.Schedules.Dtos.ScheduleDto;
using OverrideScheduleDto = WindowsClientApi.Services.Schedules.Dtos.OverrideScheduleDto;

namespace Client.Configuration.Schedules.Private
{
    class ScheduleDtoModelConverter
    {
        /// <summary>
        /// A null list gives null, not an empty list. A null element gives a null entry, because
        /// ToScheduleModel returns null for it. The same serverName is set on every model.
        /// </summary>
        internal static IList<ScheduleModel> ToScheduleModels(IReadOnlyList<ScheduleDto> scheduleDtos, string serverName = null)
        {
            if (scheduleDtos is null)
            {
                return null;
            }
            return scheduleDtos.Select(scheduleDto => ToScheduleModel(scheduleDto, serverName)).ToList();
        }

        internal static ScheduleModel ToScheduleModel(ScheduleDto scheduleDto, string serverName = null)
        {
            if (scheduleDto is null)
            {
                return null;
            }

            // ToScheduleType and ToTimeSlotType throw ArgumentOutOfRangeException for an unmapped
            // DTO class or slot type, so one such DTO fails the whole ToScheduleModels call.
            var model = new ScheduleModel(scheduleDto.Id, scheduleDto.ServerId)
            {
                ServerName = serverName,
                Name = scheduleDto.Name,
                ScheduleType = ToScheduleType(scheduleDto),
                IsInUse = scheduleDto.IsInUse,
                TimeSlotType = ToTimeSlotType(scheduleDto.TimeSlotType),
                TimeSlots = ToTimeSlotModels(scheduleDto.TimeSlots)
            };
            // Called only after TimeSlots and TimeSlotType are assigned, because it is handed the
            // filled model.
            SchedulesHelper.AddMissingWeekTimeSlots(model);

            // A main DTO lists its overrides and an override DTO lists its mains. Only the id and
            // name of each linked schedule are kept.
            if (scheduleDto is MainScheduleDto mainScheduleDto)
            {
                model.Overrides.AddRange(mainScheduleDto.OverrideSchedules.Select(ToLinkedOverrideModel));
            }
            if (scheduleDto is OverrideScheduleDto overrideScheduleDto)
            {
                model.Mains.AddRange(overrideScheduleDto.MainSchedules.Select(ToLinkedMainModel));
            }

            // Always and Never schedules take their display name from localized resources,
            // replacing whatever name the DTO carried. All other types keep the DTO name.
            switch (model.ScheduleType)
            {
                case ScheduleType.Always:
                    model.Name = Resources.AlwaysOn;
                    break;
                case ScheduleType.Never:
                    model.Name = Resources.NeverOn;
                    break;
            }

            return model;
        }

        internal static ScheduleDto ToScheduleDto(ScheduleModel scheduleModel)
        {
            if (scheduleModel is null)
            {
                return null;
            }

            // A model without an id is sent with the default id value.
            var id = scheduleModel.Id ?? default;
            var name = scheduleModel.Name;
            var timeSlotType = ToTimeSlotTypeDto(scheduleModel.TimeSlotType);
            // Every day slot is kept, but a week slot only if it has at least one time range. For
            // example, seven week slots where only Monday has ranges produce a single week slot
            // DTO.
            var timeSlots = scheduleModel.TimeSlots.Where(ts => ts is DayTimeSlotModel || ts is WeekTimeSlotModel w && w.TimeRanges.Any()).Convert(ToTimeSlotDto);

            switch (scheduleModel.ScheduleType)
            {
                case ScheduleType.Main:
                    var overrideSchedules = scheduleModel.Overrides.Convert(ToOverrideScheduleDto);
                    // isInUse is always sent as default; the model's IsInUse value is not written
                    // back.
                    return new MainScheduleDto(id, name, timeSlotType, timeSlots, isInUse: default, overrideSchedules);
                case ScheduleType.Override:
                    var mainSchedules = scheduleModel.Mains.Convert(ToMainScheduleDto);
                    return new OverrideScheduleDto(id, name, timeSlotType, timeSlots, isInUse: default, mainSchedules);
                case ScheduleType.Always:
                    return new AlwaysScheduleDto(id, name, timeSlotType, timeSlots, isInUse: default);
                // Never and ServerInternal, and any other unlisted type, cannot be converted here.
                // They are logged and then rejected with ArgumentOutOfRangeException.
                default:
                    Log.Warn($"Schedule model type {scheduleModel.ScheduleType} is not mapped for dto conversion");
                    throw new ArgumentOutOfRangeException(nameof(scheduleModel));
            }
        }

        /// <summary>
        /// The case is picked by the DTO's runtime class. Any class not listed throws rather than
        /// mapping to a fallback type.
        /// </summary>
        private static ScheduleType ToScheduleType(ScheduleDto scheduleDto)
        {
            switch (scheduleDto)
            {
                case AlwaysScheduleDto _:
                    return ScheduleType.Always;
                case MainScheduleDto _:
                    return ScheduleType.Main;
                case NeverScheduleDto _:
                    return ScheduleType.Never;
                case OverrideScheduleDto _:
                    return ScheduleType.Override;
                case ServerInternalScheduleDto _:
                    return ScheduleType.ServerInternal;
                default:
                    throw new ArgumentOutOfRangeException(nameof(scheduleDto));
            }
        }

        private static TimeSlotType ToTimeSlotType(TimeSlotTypeDto timeSlotTypeDto)
        {
            switch (timeSlotTypeDto)
            {
                case TimeSlotTypeDto.Day:
                    return TimeSlotType.Day;
                case TimeSlotTypeDto.Week:
                    return TimeSlotType.Week;
                default:
                    throw new ArgumentOutOfRangeException(nameof(timeSlotTypeDto));
            }
        }

        /// <summary>
        /// Always returns a new collection, empty for null or empty input, so a converted model's
        /// TimeSlots is never null.
        /// </summary>
        private static ConcurrentObservableCollection<TimeSlotModel> ToTimeSlotModels(IReadOnlyList<TimeSlotDto> timeSlotDtos)
        {
            var collection = new ConcurrentObservableCollection<TimeSlotModel>();
            if (timeSlotDtos is not null && timeSlotDtos.Count > 0)
            {
                collection.AddRange(timeSlotDtos.Select(ToTimeSlotModel));
            }
            return collection;
        }

        /// <summary>
        /// Only day and week slot DTOs are mapped. Day slots keep their start and end dates, week
        /// slots keep their day of week, and any other class throws.
        /// </summary>
        private static TimeSlotModel ToTimeSlotModel(TimeSlotDto timeSlotDto)
        {
            TimeSlotModel model;
            switch (timeSlotDto)
            {
                case DayTimeSlotDto day:
                    model = new DayTimeSlotModel
                    {
                        StartDate = day.StartDate,
                        EndDate = day.EndDate
                    };
                    break;
                case WeekTimeSlotDto week:
                    model = new WeekTimeSlotModel
                    {
                        DayOfWeek = week.DayOfWeek
                    };
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(timeSlotDto));
            }
            // The ranges collection is set after the switch so both slot kinds get one, even when
            // the DTO has no ranges.
            model.TimeRanges = new ConcurrentObservableCollection<TimeRangeModel>();

            if (timeSlotDto.TimeRanges.Count > 0)
            {
                model.TimeRanges.AddRange(timeSlotDto.TimeRanges.Select(ToTimeRangeModel));
            }

            return model;
        }

        private static TimeRangeModel ToTimeRangeModel(TimeRangeDto timeRangeDto)
        {
            return new TimeRangeModel
            {
                StartTime = timeRangeDto.StartTime,
                EndTime = timeRangeDto.EndTime
            };
        }

        /// <summary>
        /// Linked schedules carry only id and name, not their own slots or links.
        /// </summary>
        private static LinkedOverrideModel ToLinkedOverrideModel(OverrideScheduleDto overrideScheduleDto)
        {
            return new LinkedOverrideModel(overrideScheduleDto.Id, overrideScheduleDto.Name);
        }

        private static LinkedMainModel ToLinkedMainModel(MainScheduleDto mainScheduleDto)
        {
            return new LinkedMainModel(mainScheduleDto.Id, mainScheduleDto.Name);
        }

        /// <summary>
        /// Ranges are converted first, before the type switch. The model's slot identity is not
        /// carried over, because each slot DTO is built with the default id.
        /// </summary>
        private static TimeSlotDto ToTimeSlotDto(TimeSlotModel timeSlotModel)
        {
            var ranges = timeSlotModel.TimeRanges.Convert(ToTimeRangeDto);
            switch (timeSlotModel)
            {
                case DayTimeSlotModel day:
                    return new DayTimeSlotDto(
                        id: default /* Post as 0 insert, patch as 0 update */,
                        startDate: day.StartDate,
                        endDate: day.EndDate, ranges);
                case WeekTimeSlotModel week:
                    return new WeekTimeSlotDto(
                        id: default /* Post as 0 insert, patch as 0 update */,
                        dayOfWeek: week.DayOfWeek, ranges);
                default:
                    throw new ArgumentOutOfRangeException(nameof(timeSlotModel));
            }
        }

        private static TimeRangeDto ToTimeRangeDto(TimeRangeModel timeRangeModel)
        {
            // A missing id, start time or end time is each sent as its type's default value.
            return new TimeRangeDto(timeRangeModel.Id ?? default /* Post as 0 insert, patch as 0 update */, timeRangeModel.StartTime ?? default, timeRangeModel.EndTime ?? default);
        }

        private static TimeSlotTypeDto ToTimeSlotTypeDto(TimeSlotType timeSlotType)
        {
            switch (timeSlotType)
            {
                case TimeSlotType.Day:
                    return TimeSlotTypeDto.Day;
                case TimeSlotType.Week:
                    return TimeSlotTypeDto.Week;
                default:
                    throw new ArgumentOutOfRangeException(nameof(timeSlotType));
            }
        }

        /// <summary>
        /// Builds a shell with only id and name filled. It has the default slot type, no slots,
        /// default isInUse and an empty main list, so links nest only one level deep.
        /// </summary>
        private static OverrideScheduleDto ToOverrideScheduleDto(LinkedOverrideModel overrideScheduleModel)
        {
            return new OverrideScheduleDto(overrideScheduleModel.Id ?? default, overrideScheduleModel.Name, default, new List<TimeSlotDto>(), default, new List<MainScheduleDto>());
        }

        /// <summary>
        /// Mirror of ToOverrideScheduleDto for main links. It has the same defaults and an empty
        /// override list.
        /// </summary>
        private static MainScheduleDto ToMainScheduleDto(LinkedMainModel mainScheduleModel)
        {
            return new MainScheduleDto(mainScheduleModel.Id ?? default, mainScheduleModel.Name, default, new List<TimeSlotDto>(), default, new List<OverrideScheduleDto>());
        }
    }
}
