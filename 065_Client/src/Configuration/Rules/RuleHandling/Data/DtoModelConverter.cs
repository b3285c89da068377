/*
 * Converts rules, their schedule references, content filters and schedule configurations between
 * the service DTOs and the client models in both directions. Rule conversion hands each trigger
 * and action to the trigger and action converters of the same name, and flags a model as badly
 * configured when it has no triggers or no actions. The list path
 * ConvertToRuleModelListAndRefreshAsync first converts every DTO. It then fetches the server's IO
 * ports once to fill in missing port references on rules with IO triggers or output actions, and
 * finally gives every TurnRulesOnOrOff action the full rule DTO list. Schedule configuration
 * conversion maps timeslots by subtype and carries durations as invariant-culture strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Extensions;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Services.RuleHandling.Triggers;
using ContentFilterModel = Client.Configuration.Rules.RuleHandling.Data.Events.ContentFilterModel;

namespace Client.Configuration.Rules.RuleHandling.Data
{
    /// <summary>
    /// The DtoModelConverter is reponsible for converting between RuleDto and RuleModel.
    /// </summary>
    internal static class DtoModelConverter
    {
        /// <summary>
        /// A rule refers to its schedule by id (the rule DTO carries the schedule as a ScheduleConfigurationDto); the
        /// schedule itself is edited and read through the schedules page (AggregatedRuleModel loads it by id).
        /// </summary>
        private static WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto ToRuleScheduleDto(Client.Configuration.Schedules.Models.ScheduleModel schedule)
        {
            if (schedule is null)
            {
                return null;
            }

            // Only id, version, name and type are carried: the timeslot list is always empty,
            // recurrence is Undefined and no server id is passed. Main and Override both become
            // Custom, so a schedule sent as Override comes back from ToRuleScheduleModel as Main;
            // any other type becomes Unknown.
            return new WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto(schedule.Id, schedule.Version, schedule.Name,
                new List<WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDto>(),
                WindowsClientApi.Services.RuleHandling.Schedule.RecurrenceTypeDto.Undefined,
                schedule.ScheduleType switch
                {
                    Client.Configuration.Schedules.Models.ScheduleType.Always => ScheduleTypeDto.Always,
                    Client.Configuration.Schedules.Models.ScheduleType.Never => ScheduleTypeDto.Never,
                    Client.Configuration.Schedules.Models.ScheduleType.ServerInternal => ScheduleTypeDto.ServerInternal,
                    Client.Configuration.Schedules.Models.ScheduleType.Main => ScheduleTypeDto.Custom,
                    Client.Configuration.Schedules.Models.ScheduleType.Override => ScheduleTypeDto.Custom,
                    _ => ScheduleTypeDto.Unknown,
                });
        }

        /// <summary>
        /// Inverse of ToRuleScheduleDto for the schedule reference a rule DTO carries; unlike the
        /// outgoing direction it keeps the DTO's server id. A null input yields null, so a rule
        /// without a schedule gets a null Schedule.
        /// </summary>
        private static Client.Configuration.Schedules.Models.ScheduleModel ToRuleScheduleModel(WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto schedule)
        {
            if (schedule is null)
            {
                return null;
            }

            return new Client.Configuration.Schedules.Models.ScheduleModel(schedule.Id, schedule.ServerId)
            {
                Version = schedule.Version,
                Name = schedule.Name,
                ScheduleType = schedule.ScheduleType switch
                {
                    ScheduleTypeDto.Always => Client.Configuration.Schedules.Models.ScheduleType.Always,
                    ScheduleTypeDto.Never => Client.Configuration.Schedules.Models.ScheduleType.Never,
                    ScheduleTypeDto.ServerInternal => Client.Configuration.Schedules.Models.ScheduleType.ServerInternal,
                    ScheduleTypeDto.Custom => Client.Configuration.Schedules.Models.ScheduleType.Main,
                    _ => Client.Configuration.Schedules.Models.ScheduleType.Unknown,
                },
            };
        }

        /// <summary>
        /// Converts a RuleModel into a RuleDto.
        /// </summary>
        /// <param name="rule">The RuleModel to convert.</param>
        /// <returns>RuleDto corresponding to the RuleModel.</returns>
        internal static RuleDto? ConvertToRuleDto(RuleModel? rule)
        {
            if (null == rule)
            {
                return null;
            }

            // Only scalar fields and the schedule reference are set here; BadConfiguration is not
            // copied to the DTO, and the trigger and action lists are filled below.
            var ruleDto = new RuleDto(rule.ServerId, rule.Id, rule.Version)
            {
                Name = rule.Name,
                Schedule = ToRuleScheduleDto(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                RequireAllTriggers = rule.RequireAllTriggers
            };

            // Triggers and actions are converted one by one in their original order, with no null
            // filtering, unlike the model direction.
            foreach (var triggerModel in rule.Triggers)
            {
                ruleDto.Triggers.Add(Rules.RuleHandling.Data.Triggers.DtoModelConverter.ConvertToTriggerDto(triggerModel));
            }

            foreach (var actionModel in rule.Actions)
            {
                ruleDto.Actions.Add(Rules.RuleHandling.Data.Actions.DtoModelConverter.ConvertToActionDto(actionModel));
            }

            return ruleDto;
        }

        /// <summary>
        /// A null input list yields null rather than an empty list; each element goes through
        /// ConvertToRuleDto, so a null element becomes a null entry.
        /// </summary>
        internal static IList<RuleDto>? ConvertToRuleDtoList(IEnumerable<RuleModel>? rules)
        {
            return rules?.Select(ConvertToRuleDto).ToList();
        }

        /// <summary>
        /// Converts a RuleDto into a RuleModel.
        /// </summary>
        /// <param name="rule">The RuleDto to convert.</param>
        /// <returns>RuleModel corresponding to the RuleDto.</returns>
        internal static RuleModel? ConvertToRuleModel(RuleDto? rule)
        {
            if (null == rule)
            {
                return null;
            }

            // BadConfiguration starts from the DTO's flag and below can only be raised to true,
            // never cleared.
            var ruleModel = new RuleModel(rule.Id, rule.Version, rule.ServerId)
            {
                Name = rule.Name,
                Schedule = ToRuleScheduleModel(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                BadConfiguration = rule.BadConfiguration,
                RequireAllTriggers = rule.RequireAllTriggers
            };

            // Null trigger DTOs are skipped, but actions are added as the action converter returns
            // them.
            foreach (TriggerDto triggerDto in rule.Triggers)
            {
                if (triggerDto != null)
                {
                    ruleModel.Triggers.Add(Rules.RuleHandling.Data.Triggers.DtoModelConverter.ConvertToTriggerModel(triggerDto));
                }
            }

            foreach (ActionDto actionDto in rule.Actions)
            {
                var ac = actionDto;
                var actionModel = Rules.RuleHandling.Data.Actions.DtoModelConverter.ConvertToActionModel(ac);
                ruleModel.Actions.Add(actionModel);
            }

            // Counts are taken from the DTO lists, so a DTO with no triggers or no actions is
            // flagged; e.g. 2 triggers and 0 actions sets BadConfiguration.
            if (rule.Triggers.Count < 1 || rule.Actions.Count < 1)
            {
                ruleModel.BadConfiguration = true;
            }

            return ruleModel;
        }

        /// <summary>
        /// Same mapping as ConvertToRuleModel, used by the list path, except that action
        /// conversions returning null are dropped and the emptiness check runs on the converted
        /// model lists.
        /// </summary>
        internal static RuleModel? ConvertToRuleModelAndRefresh(RuleDto? rule)
        {
            if (null == rule)
            {
                return null;
            }

            var ruleModel = new RuleModel(rule.Id, rule.Version, rule.ServerId)
            {
                Name = rule.Name,
                Schedule = ToRuleScheduleModel(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                BadConfiguration = rule.BadConfiguration,
                RequireAllTriggers = rule.RequireAllTriggers
            };

            foreach (TriggerDto triggerDto in rule.Triggers)
            {
                if (triggerDto == null)
                {
                    continue;
                }

                var trigger = Rules.RuleHandling.Data.Triggers.DtoModelConverter.ConvertToTriggerModel(triggerDto);
                ruleModel.Triggers.Add(trigger);
            }

            foreach (ActionDto actionDto in rule.Actions)
            {
                ActionModel actionModel = Rules.RuleHandling.Data.Actions.DtoModelConverter.ConvertToActionModel(actionDto);

                if (actionModel != null)
                {
                    ruleModel.Actions.Add(actionModel);
                }
            }

            // Because the counts come from the model lists, a DTO with one null trigger and one
            // action ends with zero triggers and is flagged.
            if (ruleModel.Triggers.Count() < 1 || ruleModel.Actions.Count() < 1)
            {
                ruleModel.BadConfiguration = true;
            }

            return ruleModel;
        }

        /// <summary>
        /// Converts the given rules and then enriches them; allRules can be wider than rules and is
        /// what TurnRulesOnOrOff actions receive. A null rules list returns null before any server
        /// call.
        /// </summary>
        internal static async Task<IEnumerable<RuleModel>?> ConvertToRuleModelListAndRefreshAsync(
            IReadOnlyList<RuleDto>? rules,
            IReadOnlyList<RuleDto> allRules)
        {
            if (rules == null)
            {
                return null;
            }

            // Every rule is converted before enrichment starts, because both enrichment steps
            // change triggers and actions inside these models.
            IList<RuleModel> ruleModels = rules.Select(ConvertToRuleModelAndRefresh).ToList();

            // Add extra information for IO rules
            IList<RuleModel> ioRules = GetIORules(ruleModels);

            if (ioRules.Any())
            {
                // The server id of the first DTO is used for the port lookup of every IO rule, so
                // the list is expected to come from one server; this only runs when at least one
                // IO rule exists, so an empty list never reaches First().
                ServerId serverId = (ServerId)rules.First().ServerId;
                await AddIoSpecificRuleInformationAsync(ioRules, serverId);
            }

            // Add extra information for TurnRulesOnOrOff actions
            IList<TurnRulesOnOrOffActionModel> turnRulesOnOrOffActionModels = GetTurnRulesOnOrOffActionModels(ruleModels);

            if (turnRulesOnOrOffActionModels.Any())
            {
                AddTurnRulesOnOrOffActionSpecificInformation(turnRulesOnOrOffActionModels, allRules);
            }

            return ruleModels;
        }

        internal static RuleInfoViewModel? ConvertToRuleInfoViewModel(RuleInfoDto? rule)
        {
            return rule == null ? null : new RuleInfoViewModel(rule.Name, rule.RuleType);
        }

        /// <summary>
        /// Content filter conversion in both directions is a field-for-field copy of property
        /// signature, value and state flag.
        /// </summary>
        internal static ContentFilterDto ConvertToContentFilterDto(ContentFilterModel contentFilterModel)
        {
            return new ContentFilterDto(
                contentFilterModel.PropertySignature,
                contentFilterModel.Value,
                contentFilterModel.IsState);
        }

        internal static IList<ContentFilterDto> ConvertToContentFilterDtoList(IList<ContentFilterModel> contentFilterModelList)
        {
            return contentFilterModelList.Select(ConvertToContentFilterDto).ToList();
        }

        internal static ContentFilterModel ConvertToContentFilterModel(ContentFilterDto contentFilterDto)
        {
            return new ContentFilterModel(
                contentFilterDto.PropertySignature,
                contentFilterDto.Value,
                contentFilterDto.IsState);
        }

        /// <summary>
        /// Converts a schedule configuration model to its DTO; the model's schedule exceptions travel as the DTO's
        /// override schedules. ServerId, ServerName and IsInUse are not sent.
        /// </summary>
        internal static WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto ConvertToDto(ScheduleConfigurationModel schedule)
        {
            // A null schedule returns null, so the list overload below yields null entries for
            // null elements.
            if (schedule == null)
            {
                return null;
            }

            // Regular timeslots keep their subtype through ConvertToTimeslotDto, while every
            // exception timeslot is sent as a TimeslotDailyDto whatever its model type; durations
            // go out as invariant-culture strings, e.g. 90 becomes "90" in any locale.
            return new WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto(schedule.Id, schedule.Version, schedule.Name,
                schedule.Timeslots.Select(ConvertToTimeslotDto).ToList(), schedule.RecurrenceType, schedule.ScheduleType)
            {
                OverrideSchedules = schedule.ScheduleExceptions.Select(exception =>
                    new WindowsClientApi.Services.RuleHandling.Schedule.OverrideScheduleDto(exception.Id, exception.Version)
                    {
                        ActiveDate = exception.ActiveDate,
                        Timeslots = exception.Timeslots.Select(timeslot => new WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDailyDto(
                            timeslot.Id, timeslot.Version, timeslot.Hour, timeslot.Minute, timeslot.Second,
                            timeslot.Duration.ToString(CultureInfo.InvariantCulture))).ToList(),
                    }).ToList(),
            };
        }

        internal static IList<WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto> ConvertToDto(IEnumerable<ScheduleConfigurationModel> schedules)
        {
            return schedules.Select(ConvertToDto).ToList();
        }

        /// <summary>
        /// Converts a schedule configuration DTO to a model; the DTO's override schedules become the model's schedule
        /// exceptions. Durations are sent as invariant-culture strings.
        /// </summary>
        internal static ScheduleConfigurationModel ConvertToModel(WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // A null timeslot list on the DTO is treated as empty, and each timeslot model is
            // given the schedule DTO's server id.
            var model = new ScheduleConfigurationModel(dto.Id, dto.Version, dto.ServerId, dto.Name,
                new ConcurrentObservableCollection<TimeslotModel>((dto.Timeslots ?? new List<WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDto>()).Select(timeslot => ConvertToTimeslotModel(timeslot, dto.ServerId))),
                dto.RecurrenceType, dto.ScheduleType)
            {
                IsInUse = dto.IsInUse,
            };

            // A null override list is likewise treated as empty; each override becomes a
            // ScheduleExceptionModel with the same id, version and active date, and its timeslots
            // are converted with the schedule's server id.
            foreach (var overrideSchedule in dto.OverrideSchedules ?? new List<WindowsClientApi.Services.RuleHandling.Schedule.OverrideScheduleDto>())
            {
                var exception = new ScheduleExceptionModel(overrideSchedule.Id, overrideSchedule.Version, dto.ServerId) { ActiveDate = overrideSchedule.ActiveDate };
                foreach (var timeslot in overrideSchedule.Timeslots)
                {
                    exception.Timeslots.Add(ConvertToTimeslotModel(timeslot, dto.ServerId));
                }

                model.ScheduleExceptions.Add(exception);
            }

            return model;
        }

        /// <summary>
        /// Converts each DTO and sets ServerName on every resulting model, since ConvertToModel
        /// does not set it; with the default argument ServerName stays null. A null list returns
        /// null.
        /// </summary>
        internal static IList<ScheduleConfigurationModel> ConvertToScheduleConfigurationModelList(
            IList<WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto> schedules, string serverName = null)
        {
            if (schedules == null)
            {
                return null;
            }

            return schedules.Select(dto =>
            {
                var model = ConvertToModel(dto);
                model.ServerName = serverName;
                return model;
            }).ToList();
        }

        /// <summary>
        /// The weekly subtype is tested first so it keeps its weekday; every other TimeslotModel is
        /// sent as daily.
        /// </summary>
        private static WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDto ConvertToTimeslotDto(TimeslotModel timeslot)
        {
            var duration = timeslot.Duration.ToString(CultureInfo.InvariantCulture);
            if (timeslot is TimeslotRepeatWeeklyModel weekly)
            {
                return new WindowsClientApi.Services.RuleHandling.Schedule.TimeslotRepeatWeeklyDto(timeslot.Id, timeslot.Version, timeslot.Hour, timeslot.Minute, timeslot.Second, weekly.Weekday, duration);
            }

            return new WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDailyDto(timeslot.Id, timeslot.Version, timeslot.Hour, timeslot.Minute, timeslot.Second, duration);
        }

        /// <summary>
        /// Inverse of ConvertToTimeslotDto: the duration string is parsed as an invariant-culture
        /// long, so "3600" gives 3600, and a non-numeric or out-of-range string throws; weekly DTOs
        /// keep their weekday, anything else becomes daily.
        /// </summary>
        private static TimeslotModel ConvertToTimeslotModel(WindowsClientApi.Services.RuleHandling.Schedule.TimeslotDto timeslot, ServerId serverId)
        {
            var duration = long.Parse(timeslot.Duration, CultureInfo.InvariantCulture);
            if (timeslot is WindowsClientApi.Services.RuleHandling.Schedule.TimeslotRepeatWeeklyDto weekly)
            {
                return new TimeslotRepeatWeeklyModel(timeslot.Id, timeslot.Version, serverId, timeslot.Hour, timeslot.Minute, timeslot.Second, weekly.Weekday, duration);
            }

            return new TimeslotDailyModel(timeslot.Id, timeslot.Version, serverId, timeslot.Hour, timeslot.Minute, timeslot.Second, duration);
        }

        /// <summary>
        /// A rule counts as an IO rule when it has an output action or an input trigger; &amp;&amp;
        /// binds tighter than ||, so either condition alone selects it, and null action or trigger
        /// lists are passed over.
        /// </summary>
        private static IList<RuleModel> GetIORules(IEnumerable<RuleModel> rules)
        {
            return rules
                .Where(rule => rule.Actions != null && rule.Actions.Any(a => a.ActionType == ActionType.OutputAction)
                || rule.Triggers != null && rule.Triggers.Any(t => t.TriggerType == TriggerType.InputTrigger))
                .ToList();
        }

        /// <summary>
        /// Collects TurnRulesOnOrOff actions across all rules into one flat list; Cast expects
        /// every action of that type to be a TurnRulesOnOrOffActionModel and throws
        /// InvalidCastException otherwise.
        /// </summary>
        private static IList<TurnRulesOnOrOffActionModel> GetTurnRulesOnOrOffActionModels(IEnumerable<RuleModel> rules)
        {
            var actions = new List<TurnRulesOnOrOffActionModel>();
            foreach (var rule in rules)
            {
                actions.AddRange(rule.Actions.Where(x => x.ActionType == ActionType.TurnRulesOnOrOff).Cast<TurnRulesOnOrOffActionModel>());
            }

            return actions;
        }

        /// <summary>
        /// Ports are fetched once for all IO rules through the service locator. If the server
        /// returns null, a warning is logged and the rules keep their unresolved port references
        /// instead of failing the conversion.
        /// </summary>
        private static async Task AddIoSpecificRuleInformationAsync(IEnumerable<RuleModel> ioRules, ServerId serverId)
        {
            IList<Configuration.IO.Data.IOPortModel>? ports = await ServiceLocator.Get<IO.IIOPorts>().GetIOPortsNoProgressAsync(serverId, null);

            if (ports == null)
            {
                Log.Warn("Could not get ports from server.");
                return;
            }

            foreach (RuleModel rule in ioRules)
            {
                RefreshIncompleteIORule(rule, ports);
            }
        }

        /// <summary>
        /// Assigns the full rule DTO list to each action; nothing is filtered by rule or server.
        /// </summary>
        private static void AddTurnRulesOnOrOffActionSpecificInformation(
            IEnumerable<TurnRulesOnOrOffActionModel> turnRulesOnOrOffActionModels,
            IReadOnlyList<RuleDto> rules)
        {
            foreach (var turnRulesOnOrOffActionModel in turnRulesOnOrOffActionModels)
            {
                // Give the action a list of rules in order for it to be able to see the rule name and
                // rule type for each action in the list.
                turnRulesOnOrOffActionModel.AllRuleDtos = rules;
            }
        }

        /// <summary>
        /// Fills in only Port references that are still null and leaves ports already set
        /// untouched. A trigger or action without a PortId throws ArgumentException, and First
        /// throws InvalidOperationException when no port has the matching id, so one unresolved
        /// rule ends the whole async conversion with an exception.
        /// </summary>
        private static void RefreshIncompleteIORule(RuleModel rule, IList<Configuration.IO.Data.IOPortModel> ports)
        {
            foreach (var t in rule.Triggers)
            {
                if (t is IOTriggerModel iotrigger)
                {
                    if (!iotrigger.PortId.HasValue)
                    {
                        throw new ArgumentException("rule has IO triggers with PortId set to null", nameof(rule));
                    }

                    // Update port in IO triggers
                    if (null == iotrigger.Port)
                    {
                        Log.Debug("Updating missing IO port in trigger.");
                        // Matches on the nullable id values; e.g. PortId 3 picks the first port
                        // whose Id.Value is 3.
                        iotrigger.Port = ports.First(port => (port.Id.Value == iotrigger.PortId.Value));
                    }
                }
            }

            foreach (var a in rule.Actions)
            {
                if (a is IOActionModel ioaction)
                {
                    if (!ioaction.PortId.HasValue)
                    {
                        throw new ArgumentException("rule has an IOActionModel with PortId set to null", nameof(rule));
                    }

                    // Update port in IO actions
                    if (null == ioaction.Port)
                    {
                        Log.Debug("Updating missing IO port in action.");
                        // Same lookup as for triggers, applied to IO actions.
                        ioaction.Port = ports.First(port => (port.Id.Value == ioaction.PortId.Value));
                    }
                }
            }
        }
    }
}
