namespace Client.Configuration.Rules.RuleHandling.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Configuration.Devices.IO;
    using Client.Configuration.Devices.IO.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Actions;
    using Client.Configuration.Rules.RuleHandling.Data.Events;
    using Client.Configuration.Rules.RuleHandling.Data.Schedules;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;
    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Actions;
    using WindowsClientApi.Services.RuleHandling.Events;
    using WindowsClientApi.Services.RuleHandling.Schedule;
    using WindowsClientApi.Services.RuleHandling.Triggers;

    using ActionDO = Client.Configuration.Rules.RuleHandling.Data.Actions.ActionDO;
    using ActionDto = WindowsClientApi.Services.RuleHandling.Actions.ActionDto;
    using ActionTypeDto = WindowsClientApi.Services.RuleHandling.Actions.ActionType;
    using ContentFilterDO = Client.Configuration.Rules.RuleHandling.Data.Events.ContentFilterDO;
    using ContentFilterDto = WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto;
    using IOActionDO = Client.Configuration.Rules.RuleHandling.Data.Actions.IOActionDO;
    using IOTriggerDO = Client.Configuration.Rules.RuleHandling.Data.Triggers.IOTriggerDO;
    using ScheduleTypeDto = WindowsClientApi.Services.RuleHandling.ScheduleTypeDto;
    using TimeslotDailyDO = Client.Configuration.Rules.RuleHandling.Data.Schedules.TimeslotDailyDO;
    using TimeslotDailyDto = WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDailyDto;
    using TimeslotDO = Schedules.TimeslotDO;
    using TimeslotRepeatWeeklyDO = Schedules.TimeslotRepeatWeeklyDO;
    using TimeslotRepeatWeeklyDto = WindowsClientApi.Services.RuleHandling.Schedule.TimeslotRepeatWeeklyDto;
    using TriggerDO = Triggers.TriggerDO;
    using TriggerDto = WindowsClientApi.Services.RuleHandling.Triggers.TriggerDto;
    using TriggerTypeDto = WindowsClientApi.Services.RuleHandling.Triggers.TriggerType;

    /// <summary>
    /// Help class used to convert between the DTO and DO classes used by the client.
    /// </summary>
    internal static class DtoDOConverter
    {
        #region Methods

        /// <summary>
        /// Converts the DO <paramref name="rule"/> to a <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/>.
        /// </summary>
        /// <param name="rule">
        /// The <see cref="RuleDO"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> from the provided <paramref name="rule"/> object
        /// or null if the provided <paramref name="rule"/> object is null.
        /// </returns>
        internal static RuleDto ConvertToRuleDto(RuleDO rule)
        {
            if (rule == null)
            {
                return null;
            }

            // The DTO is built with Id and Version only. ServerId, BadConfiguration and the other
            // DO-only fields are not sent back.
            var ruleReturn = new RuleDto(rule.Id, rule.Version)
            {
                Name = rule.Name,
                Schedule = ConvertToDto(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
            };

            #region Rule Triggers

            // Triggers and actions are converted in list order, so the order the user sees is the
            // order saved.
            foreach (var trigger in rule.Triggers)
            {
                ruleReturn.Triggers.Add(Triggers.DtoDOConverter.ConvertToTriggerDto(trigger));
            }

            #endregion

            #region Rule Actions

            foreach (var action in rule.Actions)
            {
                ruleReturn.Actions.Add(Actions.DtoDOConverter.ConvertToActionDto(action));
            }

            #endregion
            return ruleReturn;
        }

        /// <summary>
        /// Converts a list of <see cref="RuleDO"/>s to a list of <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> objects.
        /// </summary>
        /// <param name="rules">
        /// A list of <see cref="RuleDO"/>s to convert or null if the method should return null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> objects from the provided <paramref name="rules"/>
        /// or null if the provided <paramref name="rules"/> objects is null.
        /// </returns>
        internal static IList<RuleDto> ConvertToRuleDtoList(IEnumerable<RuleDO> rules)
        {
            if (rules == null)
            {
                return null;
            }

            // Each element goes through ConvertToRuleDto, so a null rule becomes a null entry in
            // the result.
            return rules.Select(ConvertToRuleDto).ToList();
        }

        /// <summary>
        /// Converts a <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> into a <see cref="RuleDO"/>.
        /// </summary>
        /// <param name="rule">
        /// The <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="RuleDO"/> from the provided <paramref name="rule"/> object
        /// or null if the provided <paramref name="rule"/> object is null.
        /// </returns>
        internal static RuleDO ConvertToRuleDO(RuleDto rule)
        {
            if (rule == null)
            {
                return null;
            }

            var ruleDO = new RuleDO(rule.Id, rule.Version, rule.ServerId)
            {
                Name = rule.Name,
                Schedule = ConvertToDO(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                BadConfiguration = rule.BadConfiguration
            };

            #region Rule Triggers

            foreach (var trigger in rule.Triggers)
            {
                // Null triggers from the server are skipped and are not counted by the
                // bad-configuration check below.
                if (trigger == null)
                {
                    continue;
                }

                ruleDO.Triggers.Add(Triggers.DtoDOConverter.ConvertToTriggerDO(trigger));
            }

            #endregion

            #region Rule Actions

            // Rule Actions
            foreach (var action in rule.Actions)
            {
                var actionDO = Actions.DtoDOConverter.ConvertToActionDO(action);
                // Actions whose conversion returned null are not added to the DO's action list.
                if (actionDO != null)
                {
                    ruleDO.Actions.Add(actionDO);
                }
            }
            #endregion

            // If a rule has no triggers or actions it means that the rule has an old system trigger type which
            // doesn't exist in this version of the client - then we mark the rule as bad, so that it will
            // be saved as a bad rule upon saving.
            if (ruleDO.Triggers.Count < 1 || ruleDO.Actions.Count < 1)
            {
                ruleDO.BadConfiguration = true;
            }

            return ruleDO;
        }

        /// <summary>
        /// Converts a <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> into a <see cref="RuleDO"/>
        /// and refreshes missing data in the DO.
        /// </summary>
        /// <param name="rule">
        /// The <see cref="WindowsClientApi.Services.RuleHandling.RuleDto"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="RuleDO"/> from the provided <paramref name="rule"/> object
        /// or null if the provided <paramref name="rule"/> object is null.
        /// </returns>
        internal static RuleDO ConvertToRuleDOAndRefresh(RuleDto rule)
        {
            if (rule == null)
            {
                return null;
            }

            var ruleDO = new RuleDO(rule.Id, rule.Version, rule.ServerId)
            {
                Name = rule.Name,
                Schedule = ConvertToDO(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                BadConfiguration = rule.BadConfiguration
            };

            #region Rule Triggers

            foreach (var trigger in rule.Triggers)
            {
                if (trigger == null)
                {
                    continue;
                }

                ruleDO.Triggers.Add(Triggers.DtoDOConverter.ConvertToTriggerDO(trigger));
            }

            #endregion

            #region Rule Actions

            // Rule Actions
            foreach (var action in rule.Actions)
            {
                var actionDO = Actions.DtoDOConverter.ConvertToActionDO(action);

                // Null actions are dropped here so the count below reflects only usable actions.
                if (actionDO != null)
                {
                    ruleDO.Actions.Add(actionDO);
                }
            }
            #endregion

            // If a rule has no triggers or actions it means that the rule has an old system trigger type which
            // doesn't exist in this version of the client - then we mark the rule as bad, so that it will
            // be saved as a bad rule upon saving.
            // Due to a bug in a pervios version of Server the actions are not always present and this is why we 
            // need to check for null.
            if ((ruleDO.Triggers.Count < 1) || (ruleDO.Actions.Count < 1))
            {
                ruleDO.BadConfiguration = true;
            }
            
            return ruleDO;
        }

        internal static async Task<IEnumerable<RuleDO>> ConvertToRuleDOListAndRefreshAsync(
            IEnumerable<RuleDto> rules)
        {
            if (rules == null)
            {
                return null;
            }

            // The list is built eagerly with ToList so the IO port refresh below changes the same
            // RuleDO instances that are returned. A deferred Select would create fresh objects on
            // each enumeration and lose the ports.
            IList<RuleDO> newRuleDos = rules.Select(ConvertToRuleDOAndRefresh).ToList();

            var ioRules = GetIORules(newRuleDos);
            if (ioRules.Any())
            {
                // All rules are taken to belong to the server of the first DTO. The ports of that
                // one server are used to fill every IO rule in the batch. An empty input yields no
                // IO rules, so First is never reached on an empty sequence.
                await AddIoSpecificRuleInformationAsync(ioRules, rules.First().ServerId);
            }

            return newRuleDos;
        }

        /// <summary>
        /// Converts the DTO <paramref name="rule"/> to a <see cref="RuleInfoViewModel"/>.
        /// </summary>
        /// <param name="rule">
        /// The <see cref="WindowsClientApi.Services.RuleHandling.RuleInfoDto"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="RuleInfoViewModel"/> from the provided
        /// <paramref name="rule"/> object or null if the provided <paramref name="rule"/> object is null.
        /// </returns>
        internal static RuleInfoViewModel ConvertToRuleInfoViewModel(RuleInfoDto rule)
        {
            if (rule == null)
            {
                return null;
            }

            return new RuleInfoViewModel(rule.Name, rule.RuleType);
        }

        /// <summary>
        /// Converts the provided <paramref name="contentFilterDO"/> to a <see cref="WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto"/> instance.
        /// </summary>
        /// <param name="contentFilterDO">
        /// Object to convert into a <see cref="WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto"/> object. Must not be null.
        /// </param>
        /// <returns>
        /// A <see cref="WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto"/> object that was created from the <paramref name="contentFilterDO"/>.
        /// </returns>
        internal static ContentFilterDto ConvertToContentFilterDto(ContentFilterDO contentFilterDO)
        {
            // There is no null check, so a null filter throws NullReferenceException.
            var contentFilterDto = new ContentFilterDto
                                   {
                                       Name = contentFilterDO.Name, 
                                       Value = contentFilterDO.Value, 
                                       IsState = contentFilterDO.IsState
                                   };
            return contentFilterDto;
        }

        /// <summary>
        /// Converts the provided <paramref name="contentFilterDOList"/> to a list of <see cref="WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto"/> objects.
        /// </summary>
        /// <param name="contentFilterDOList">
        /// The list of objects to convert into <see cref="WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto"/> objects. Must not be null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="WindowsClientApi.Services.RuleHandling.Events.ContentFilterDto"/> objects that has been created from the <paramref name="contentFilterDOList"/>.
        /// </returns>
        internal static IList<ContentFilterDto> ConvertToContentFilterDtoList(IList<ContentFilterDO> contentFilterDOList)
        {
            return contentFilterDOList.Select(ConvertToContentFilterDto).ToList();
        }

        /// <summary>
        /// Converts the provided <paramref name="contentFilterDto"/> to a <see cref="Events.ContentFilterDO"/> instance.
        /// </summary>
        /// <param name="contentFilterDto">
        /// Object to convert into a <see cref="Events.ContentFilterDO"/> object. Must not be null.
        /// </param>
        /// <returns>
        /// A <see cref="Events.ContentFilterDO"/> object that was created from the <paramref name="contentFilterDto"/>.
        /// </returns>
        internal static ContentFilterDO ConvertToContentFilterDO(ContentFilterDto contentFilterDto)
        {
            var contentFilterDO = new ContentFilterDO
                                  {
                                      Name = contentFilterDto.Name,
                                      Value = contentFilterDto.Value,
                                      IsState = contentFilterDto.IsState
                                  };

            return contentFilterDO;
        }

        /// <summary>
        /// Converts the provided <paramref name="contentFilterDtoList"/> to a list of <see cref="Events.ContentFilterDO"/> objects.
        /// </summary>
        /// <param name="contentFilterDtoList">
        /// The list of objects to convert into <see cref="Events.ContentFilterDO"/> objects. Must not be null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="Events.ContentFilterDO"/> objects that has been created from the <paramref name="contentFilterDtoList"/>.
        /// </returns>
        internal static IList<ContentFilterDO> ConvertToContentFilterDOList(IList<ContentFilterDto> contentFilterDtoList)
        {
            return contentFilterDtoList.Select(ConvertToContentFilterDO).ToList();
        }

        /// <summary>
        /// Converts the provided <paramref name="dto"/> to a DO counterpart.
        /// </summary>
        /// <param name="dto">
        /// Defines the <see cref="ScheduleConfigurationDto"/> object to convert to a DO.
        /// </param>
        /// <returns>
        /// Returns a <see cref="ScheduleConfigurationDO"/> from the provided <paramref name="dto"/> object or null
        /// if the provided <paramref name="dto"/> object is null.
        /// </returns>
        internal static ScheduleConfigurationDO ConvertToDO(ScheduleConfigurationDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // ToOverrideScheduleDOList throws ArgumentNullException if the DTO has no override
            // list, so a schedule from the server must carry a list, which may be empty.
            var scheduleDO = new ScheduleConfigurationDO(dto.Id, dto.Version, dto.ServerId)
                             {
                                 Name = dto.Name,
                                 ScheduleType = dto.ScheduleType,
                                 RecurrenceType = dto.RecurrenceType, 
                                 IsInUse = dto.IsInUse,
                                 OverrideSchedules = ToOverrideScheduleDOList(dto.OverrideSchedules)
                             };

            // Timeslots left null in the DTO keep whatever default the ScheduleConfigurationDO
            // constructor sets.
            if (dto.Timeslots != null)
            {
                scheduleDO.Timeslots = ConvertToDO(dto.Timeslots);
            }

            // The server name is replaced by a localized text for Always and Never schedules, so
            // the client shows its own label. ConvertToDto sends that localized name back to the
            // server.
            if (scheduleDO.ScheduleType == ScheduleTypeDto.Always)
            {
                scheduleDO.Name = Resources.ScheduleConfigurations_AlwaysScheduleText;
            }
            else if (scheduleDO.ScheduleType == ScheduleTypeDto.Never)
            {
                scheduleDO.Name = Resources.ScheduleConfigurations_NeverScheduleText;
            }

            return scheduleDO;
        }

        /// <summary>
        /// Converts the provided <paramref name="schedules"/> object to collection of <see cref="OverrideScheduleDO"/>s.
        /// </summary>
        /// <param name="schedules">
        /// The <see cref="OverrideScheduleDto"/>s to convert. Cannot be null.
        /// </param>
        /// <returns>
        /// Returns a collection of <see cref="OverrideScheduleDO"/>s created from the provided <paramref name="schedules"/>.
        /// </returns>
        internal static ObservableCollection<OverrideScheduleDO> ToOverrideScheduleDOList(IList<OverrideScheduleDto> schedules)
        {
            if (schedules == null)
            {
                throw new ArgumentNullException(nameof(schedules));
            }

            var overrideList = new ObservableCollection<OverrideScheduleDO>();
            foreach (var overrideSchedule in schedules)
            {
                // A null entry in the DTO list becomes a null element in the collection, because
                // ToOverrideScheduleDO returns null for it.
                overrideList.Add(ToOverrideScheduleDO(overrideSchedule));
            }

            return overrideList;
        }

        /// <summary>
        /// Converts the DO <paramref name="schedule"/> to a <see cref="ScheduleConfigurationDto"/>.
        /// </summary>
        /// <param name="schedule">
        /// The <see cref="ScheduleConfigurationDO"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="ScheduleConfigurationDto"/> from the provided <paramref name="schedule"/> object or null
        /// if the provided <paramref name="schedule"/> object is null.
        /// </returns>
        internal static ScheduleConfigurationDto ConvertToDto(ScheduleConfigurationDO schedule)
        {
            if (schedule == null)
            {
                return null;
            }

            // ServerId and IsInUse are not copied into the DTO, so they only flow from the server
            // to the client.
            var returnDto = new ScheduleConfigurationDto(schedule.Id, schedule.Version)
                                { Name = schedule.Name, 
                                  ScheduleType = schedule.ScheduleType, 
                                  RecurrenceType = schedule.RecurrenceType
                                };

            if (schedule.Timeslots != null)
            {
                returnDto.Timeslots = ConvertToDto(schedule.Timeslots);
            }

            // This throws ArgumentNullException if the DO's OverrideSchedules is null, so a
            // schedule being saved must have a collection, which may be empty.
            returnDto.OverrideSchedules = ToOverrideScheduleDtoList(schedule.OverrideSchedules);
            return returnDto;
        }

        /// <summary>
        /// Converts a list of <see cref="ScheduleConfigurationDto"/>s and to a list of <see cref="ScheduleConfigurationDO"/> objects.
        /// </summary>
        /// <param name="schedules">
        /// A list of <see cref="ScheduleConfigurationDto"/>s to convert or null if the method should return null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="ScheduleConfigurationDO"/> objects from the provided <paramref name="schedules"/>
        /// or null if the provided <paramref name="schedules"/> objects is null.
        /// </returns>
        internal static IList<ScheduleConfigurationDO> ConvertToScheduleConfigurationDOList(IList<ScheduleConfigurationDto> schedules)
        {
            if (schedules == null)
            {
                return null;
            }

            return schedules.Select(dto => ConvertToDO(dto)).ToList();
        }

        /// <summary>
        /// Converts a list of <see cref="TimeslotDO"/> objects to a list of <see cref="TimeslotDto"/>s.
        /// </summary>
        /// <param name="timeslots">
        /// The list of <see cref="TimeslotDO"/> objects to convert, must not be null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="TimeslotDto"/> objects from the provided <paramref name="timeslots"/> list.
        /// </returns>
        internal static IList<TimeslotDto> ConvertToDto(ObservableCollection<TimeslotDO> timeslots)
        {
            IList<TimeslotDto> returnList = new List<TimeslotDto>();
            foreach (var timeslot in timeslots)
            {
                returnList.Add(ConvertToDto(timeslot));
            }

            return returnList;
        }

        /// <summary>
        /// Converts a single <see cref="TimeslotDO"/> DO to a DTO.
        /// </summary>
        /// <param name="timeslot">
        /// Defines the <see cref="TimeslotDO"/> instance to convert into a DTO.
        /// </param>
        /// <returns>
        /// Returns a converted <see cref="TimeslotDto"/> created from the provided <paramref name="timeslot"/>.
        /// </returns>
        internal static TimeslotDto ConvertToDto(TimeslotDO timeslot)
        {
            // The check is on the runtime type. If a weekly slot type ever derived from the daily
            // one, or the other way round, this order would decide which conversion wins.
            if (timeslot is TimeslotRepeatWeeklyDO)
            {
                return ConvertToDto(timeslot as TimeslotRepeatWeeklyDO);
            }

            if (timeslot is TimeslotDailyDO)
            {
                return ToTimeslotDailyDto(timeslot as TimeslotDailyDO);
            }

            // A null timeslot reaches this line and fails with NullReferenceException on GetType,
            // not with InvalidOperationException.
            throw new InvalidOperationException("Could not convert type " + timeslot.GetType().ToString());
        }

        /// <summary>
        /// Converts a <see cref="TimeslotRepeatWeeklyDO"/> into a <see cref="TimeslotRepeatWeeklyDto"/>.
        /// </summary>
        /// <param name="doSlot">
        /// The <see cref="TimeslotRepeatWeeklyDO"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="TimeslotRepeatWeeklyDto"/> object created from the provided object <paramref name="doSlot"/>.
        /// </returns>
        internal static TimeslotRepeatWeeklyDto ConvertToDto(TimeslotRepeatWeeklyDO doSlot)
        {
            // Duration goes over the wire as an invariant-culture string, for example 3600 becomes
            // "3600". This way the server and ConvertToDO's long.Parse agree regardless of the
            // user's locale.
            return new TimeslotRepeatWeeklyDto(doSlot.Id, doSlot.Version, doSlot.Hour, doSlot.Minute, doSlot.Second, doSlot.Weekday, doSlot.Duration.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Converts a <paramref name="timeslot"/> object to a <see cref="TimeslotDailyDto"/> object.
        /// </summary>
        /// <param name="timeslot">
        /// Defines the <see cref="TimeslotDailyDO"/> to convert.
        /// </param>
        /// <returns>
        /// Returns an instance of <see cref="TimeslotDailyDto"/> created from the provided timeslot instance.
        /// </returns>
        internal static TimeslotDailyDto ToTimeslotDailyDto(TimeslotDailyDO timeslot)
        {
            var returnDto = new TimeslotDailyDto(timeslot.Id, timeslot.Version, timeslot.Hour, timeslot.Minute, timeslot.Second, timeslot.Duration.ToString(CultureInfo.InvariantCulture));

            return returnDto;
        }

        /// <summary>
        /// Converts a <see cref="TimeslotDailyDto"/> object to a <see cref="Schedules.TimeslotDailyDO"/> instance.
        /// </summary>
        /// <param name="timeslot">
        /// Defines the <see cref="TimeslotDailyDto"/> instance to convert to a <see cref="Schedules.TimeslotDailyDO"/>.
        /// </param>
        /// <returns>
        /// Returns a converted <see cref="Schedules.TimeslotDailyDO"/> instance based on the timeslot.
        /// </returns>
        internal static TimeslotDailyDO ToTimeslotDailyDO(TimeslotDailyDto timeslot)
        {
            // long.Parse throws if the server sends a Duration that is null, empty, fractional or
            // out of the long range. The invariant culture matches how ToTimeslotDailyDto writes
            // it.
            var returnDto = new TimeslotDailyDO(timeslot.Id, timeslot.Version, timeslot.ServerId, timeslot.Hour, timeslot.Minute, timeslot.Second, long.Parse(timeslot.Duration, CultureInfo.InvariantCulture));

            return returnDto;
        }

        /// <summary>
        /// Converts the provided <paramref name="timeslots"/> object to a list of <see cref="TimeslotDailyDto"/>.
        /// </summary>
        /// <param name="timeslots">
        /// Defines the <see cref="TimeslotDailyDO"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="TimeslotDailyDto"/>.
        /// </returns>
        internal static IList<TimeslotDailyDto> ToTimeslotDailyDtoList(IList<TimeslotDailyDO> timeslots)
        {
            var returnDtos = new List<TimeslotDailyDto>();
            foreach (var timeslot in timeslots)
            {
                returnDtos.Add(ToTimeslotDailyDto(timeslot));
            }

            return returnDtos;
        }

        /// <summary>
        /// Converts the provided list of <see cref="TimeslotDailyDto"/> objects to a <see cref="ObservableCollection{T}"/> of <see cref="TimeslotDailyDO"/> objects.
        /// </summary>
        /// <param name="timeslots">
        /// The list of objects to convert to a <see cref="ObservableCollection{T}"/> of DOs.
        /// </param>
        /// <returns>
        /// Returns an observable collection of <see cref="TimeslotDailyDO"/> objects created from the <paramref name="timeslots"/> list.
        /// </returns>
        internal static ObservableCollection<TimeslotDailyDO> ToTimeslotDailyDOList(IList<TimeslotDailyDto> timeslots)
        {
            var returnDtos = new ObservableCollection<TimeslotDailyDO>();
            foreach (var timeslot in timeslots)
            {
                returnDtos.Add(ToTimeslotDailyDO(timeslot));
            }

            return returnDtos;
        }

        /// <summary>
        /// Converts a list of <see cref="ScheduleConfigurationDO"/>s and to a list of <see cref="ScheduleConfigurationDto"/> objects.
        /// </summary>
        /// <param name="list">
        /// A list of <see cref="ScheduleConfigurationDO"/>s to convert. Must not be null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="ScheduleConfigurationDto"/> objects from the provided <paramref name="list"/>.
        /// </returns>
        internal static IList<ScheduleConfigurationDto> ConvertToDto(IList<ScheduleConfigurationDO> list)
        {
            IList<ScheduleConfigurationDto> returnList = new List<ScheduleConfigurationDto>();
            foreach (var scheduleConfigurationDo in list)
            {
                returnList.Add(ConvertToDto(scheduleConfigurationDo));
            }

            return returnList;
        }

        /// <summary>
        /// Converts a list of <see cref="TimeslotDto"/>s to a a list of <see cref="TimeslotDO"/> objects.
        /// </summary>
        /// <param name="dto">
        /// The list of <see cref="TimeslotDto"/> objects to convert, must not be null.
        /// </param>
        /// <returns>
        /// Returns a list of <see cref="TimeslotDO"/> objects converted from the provided <paramref name="dto"/>.
        /// </returns>
        internal static ObservableCollection<TimeslotDO> ConvertToDO(IList<TimeslotDto> dto)
        {
            var returnList = new ObservableCollection<TimeslotDO>();
            foreach (var timeslot in dto)
            {
                returnList.Add(ConvertToDO(timeslot));
            }

            return returnList;
        }

        /// <summary>
        /// Converts a single <see cref="TimeslotDto"/> DTO to a DO.
        /// </summary>
        /// <param name="dto">
        /// Defines the <see cref="TimeslotDto"/> instance to convert into a DO.
        /// </param>
        /// <returns>
        /// Returns a converted <see cref="TimeslotDO"/> created from the provided <paramref name="dto"/>.
        /// </returns>
        internal static TimeslotDO ConvertToDO(TimeslotDto dto)
        {
            // Only weekly timeslots are expected in a schedule's own list. Daily slots belong to
            // override schedules and are converted through ToTimeslotDailyDO. Any other type, and
            // a null entry through GetType, ends in an exception.
            if (dto is TimeslotRepeatWeeklyDto)
            {
                return ConvertToDO(dto as TimeslotRepeatWeeklyDto);
            }

            throw new InvalidOperationException("Could not convert type " + dto.GetType().ToString());
        }

        /// <summary>
        /// Converts a singel <see cref="TimeslotRepeatWeeklyDto"/> into a <see cref="TimeslotRepeatWeeklyDO"/>.
        /// </summary>
        /// <param name="dto">
        /// The <see cref="TimeslotRepeatWeeklyDto"/> to convert.
        /// </param>
        /// <returns>
        /// Returns a <see cref="TimeslotRepeatWeeklyDO"/> object created from the provided <paramref name="dto"/>.
        /// </returns>
        internal static TimeslotRepeatWeeklyDO ConvertToDO(TimeslotRepeatWeeklyDto dto)
        {
            // Duration is parsed the same way as for daily slots, and the same parse failures
            // apply.
            return new TimeslotRepeatWeeklyDO(dto.Id, dto.Version, dto.ServerId, dto.Hour, dto.Minute, dto.Second, dto.Weekday, long.Parse(dto.Duration, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Converts a list of <see cref="OverrideScheduleDO"/>s into list of <see cref="OverrideScheduleDto"/>s.
        /// </summary>
        /// <param name="schedules">
        /// The <see cref="OverrideScheduleDO"/>s to convert. Cannot be null.
        /// </param>
        /// <returns>
        /// Returns a new collection of <see cref="OverrideScheduleDto"/> created from the provided <paramref name="schedules"/>.
        /// </returns>
        internal static IList<OverrideScheduleDto> ToOverrideScheduleDtoList(ObservableCollection<OverrideScheduleDO> schedules)
        {
            if (schedules == null)
            {
                throw new ArgumentNullException(nameof(schedules));
            }

            var overrideList = new List<OverrideScheduleDto>();
            foreach (var overrideSchedule in schedules)
            {
                // A null override DO is carried over as a null DTO entry, not removed.
                overrideList.Add(ToOverrideScheduleDto(overrideSchedule));
            }

            return overrideList;
        }

        /// <summary>
        /// Converts the provided <paramref name="dto"/> into an <see cref="OverrideScheduleDO"/> object.
        /// </summary>
        /// <param name="dto">
        /// The <see cref="OverrideScheduleDto"/> object to convert.
        /// </param>
        /// <returns>
        /// Returns a converted <see cref="OverrideScheduleDO"/> from the provided <paramref name="dto"/>.
        /// </returns>
        internal static OverrideScheduleDO ToOverrideScheduleDO(OverrideScheduleDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // ToTimeslotDailyDOList enumerates dto.Timeslots directly, so a null timeslot list in
            // an override throws NullReferenceException.
            return new OverrideScheduleDO(dto.Id, dto.Version, dto.ServerId) { Timeslots = ToTimeslotDailyDOList(dto.Timeslots), ActiveDate = dto.ActiveDate };
        }

        /// <summary>
        /// Converts the provided <paramref name="schedule"/> object to a <see cref="OverrideScheduleDto"/> instance.
        /// </summary>
        /// <param name="schedule">
        /// The <see cref="OverrideScheduleDO"/> to convert. 
        /// </param>
        /// <returns>
        /// Returns a converted <see cref="OverrideScheduleDto"/> created from the provided <paramref name="schedule"/>.
        /// </returns>
        internal static OverrideScheduleDto ToOverrideScheduleDto(OverrideScheduleDO schedule)
        {
            if (schedule == null)
            {
                return null;
            }

            return new OverrideScheduleDto(schedule.Id, schedule.Version) { Timeslots = ToTimeslotDailyDtoList(schedule.Timeslots), ActiveDate = schedule.ActiveDate };
        }

        private static IList<RuleDO> GetIORules(IEnumerable<RuleDO> rules)
        {
            // A rule is counted as an IO rule if any action is an IoAction or any trigger is IO.
            // Only these rules need the port lookup, which keeps the server call from being made
            // when no IO rules exist.
            return
                rules.Where(
                    ruleDO =>
                    (ruleDO.Actions != null && ruleDO.Actions.Any(a => a.ActionType == ActionTypeDto.IoAction))
                    || (ruleDO.Triggers != null && ruleDO.Triggers.Any(t => t.TriggerType == TriggerTypeDto.IO))).ToList();
        }

        private static async Task AddIoSpecificRuleInformationAsync(IEnumerable<RuleDO> ioRules, ServerId serverId)
        {
            var ioPorts = ServiceLocator.Get<IIOPorts>();

            // This needs Application.Current.MainWindow, so it must run where the WPF application
            // object exists.
            IList<IOPortDO> ports = await ioPorts.GetIOPortsAsync(Application.Current.MainWindow, serverId, null);
            // When the ports cannot be fetched, the rules are returned with Port left null rather
            // than failing the whole conversion.
            if (ports == null)
            {
                Log.Warn("Could not get ports from server.");
                return;
            }

            foreach (var rule in ioRules)
            {
                RefreshIncompleteIORule(rule, ports);
            }
        }
        /// <summary>
        /// Refreshes data in the rule object in case something is missing
        /// </summary>
        /// <param name="rule">The rule to refresh</param>
        /// <param name="ports">A list of available ports</param>
        private static void RefreshIncompleteIORule(RuleDO rule, IList<IOPortDO> ports)
        {
            foreach (var trigger in rule.Triggers)
            {
                if (trigger is IOTriggerDO)
                {
                    var iotrigger = trigger as IOTriggerDO;
                    if (!iotrigger.PortId.HasValue)
                    {
                        // A trigger that has neither a PortId nor a Port cannot be resolved
                        // against the fetched ports. The exception propagates out of
                        // ConvertToRuleDOListAndRefreshAsync.
                        throw new ArgumentException("rule has IO triggers with PortId set to null", nameof(rule));
                    }
                    if (iotrigger.Port == null)
                    {
                        Log.Debug("Updating missing IO port in trigger.");
                        // First throws InvalidOperationException if the server's port list has no
                        // port with this id. PortId is known to have a value from the check above.
                        iotrigger.Port = ports.First(port => port.Id.Value == iotrigger.PortId.Value);
                    }
                }
            }

            foreach (var action in rule.Actions)
            {
                if (action is IOActionDO)
                {
                    var ioaction = action as IOActionDO;
                    if (!ioaction.PortId.HasValue)
                    {
                        throw new ArgumentException("rule has an IOActionDO with PortId set to null", nameof(rule));
                    }
                    if (ioaction.Port == null)
                    {
                        Log.Debug("Updating missing IO port in action.");
                        // First throws InvalidOperationException if no fetched port matches the
                        // action's PortId.
                        ioaction.Port = ports.First(port => port.Id.Value == ioaction.PortId.Value);
                    }
                }
            }
        }
        #endregion
    }
}
