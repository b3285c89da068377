using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Extensions;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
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

            // RuleDto takes the server id first, while RuleModel takes it last. BadConfiguration
            // is not sent back in the DTO.
            var ruleDto = new RuleDto(rule.ServerId, rule.Id, rule.Version)
            {
                Name = rule.Name,
                Schedule = Schedules.Private.ScheduleDtoModelConverter.ToScheduleDto(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                RequireAllTriggers = rule.RequireAllTriggers
            };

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

        internal static IList<RuleDto>? ConvertToRuleDtoList(IEnumerable<RuleModel>? rules)
        {
            // A null list gives null, and any null rule gives a null entry in the result.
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

            var ruleModel = new RuleModel(rule.Id, rule.Version, rule.ServerId)
            {
                Name = rule.Name,
                Schedule = Schedules.Private.ScheduleDtoModelConverter.ToScheduleModel(rule.Schedule),
                IsEnabled = rule.IsEnabled,
                IsCustomizable = rule.IsCustomizable,
                BadConfiguration = rule.BadConfiguration,
                RequireAllTriggers = rule.RequireAllTriggers
            };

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

            // The counts come from the DTO lists, so null trigger entries skipped above still
            // count. This only ever sets BadConfiguration and never clears a value copied from the
            // DTO.
            if (rule.Triggers.Count < 1 || rule.Actions.Count < 1)
            {
                ruleModel.BadConfiguration = true;
            }

            return ruleModel;
        }

        internal static RuleModel? ConvertToRuleModelAndRefresh(RuleDto? rule)
        {
            if (null == rule)
            {
                return null;
            }

            var ruleModel = new RuleModel(rule.Id, rule.Version, rule.ServerId)
            {
                Name = rule.Name,
                Schedule = Schedules.Private.ScheduleDtoModelConverter.ToScheduleModel(rule.Schedule),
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

            // The counts come from the converted lists, so dropped null triggers and null action
            // models can flag the rule as badly configured.
            if (ruleModel.Triggers.Count() < 1 || ruleModel.Actions.Count() < 1)
            {
                ruleModel.BadConfiguration = true;
            }

            return ruleModel;
        }

        internal static async Task<IEnumerable<RuleModel>?> ConvertToRuleModelListAndRefreshAsync(
            IReadOnlyList<RuleDto>? rules,
            IReadOnlyList<RuleDto> allRules)
        {
            if (rules == null)
            {
                return null;
            }

            IList<RuleModel> ruleModels = rules.Select(ConvertToRuleModelAndRefresh).ToList();

            // Add extra information for IO rules
            IList<RuleModel> ioRules = GetIORules(ruleModels);

            if (ioRules.Any())
            {
                // Taking the server from the first rule assumes every rule in the list belongs to
                // one server. The list cannot be empty here, because at least one IO rule was
                // found in it.
                ServerId serverId = (ServerId)rules.First().ServerId;
                // The ports are fetched once for all IO rules, and only when at least one exists,
                // so lists without IO rules make no server call.
                await AddIoSpecificRuleInformationAsync(ioRules, serverId);
            }

            // Add extra information for TurnRulesOnOrOff actions
            IList<TurnRulesOnOrOffActionModel> turnRulesOnOrOffActionModels = GetTurnRulesOnOrOffActionModels(ruleModels);

            if (turnRulesOnOrOffActionModels.Any())
            {
                // allRules is passed instead of rules, so an action can resolve rules outside the
                // subset being converted.
                AddTurnRulesOnOrOffActionSpecificInformation(turnRulesOnOrOffActionModels, allRules);
            }

            return ruleModels;
        }

        internal static RuleInfoViewModel? ConvertToRuleInfoViewModel(RuleInfoDto? rule)
        {
            return rule == null ? null : new RuleInfoViewModel(rule.Name, rule.RuleType);
        }

        internal static ContentFilterDto ConvertToContentFilterDto(ContentFilterModel contentFilterModel)
        {
            return new ContentFilterDto(
                contentFilterModel.PropertySignature,
                contentFilterModel.Value,
                contentFilterModel.IsState);
        }

        internal static IList<ContentFilterDto> ConvertToContentFilterDtoList(IList<ContentFilterModel> contentFilterModelList)
        {
            // A null list throws ArgumentNullException from Select.
            return contentFilterModelList.Select(ConvertToContentFilterDto).ToList();
        }

        internal static ContentFilterModel ConvertToContentFilterModel(ContentFilterDto contentFilterDto)
        {
            return new ContentFilterModel(
                contentFilterDto.PropertySignature,
                contentFilterDto.Value,
                contentFilterDto.IsState);
        }

        private static IList<RuleModel> GetIORules(IEnumerable<RuleModel> rules)
        {
            // && binds tighter than ||, so a rule qualifies through either an output action or an
            // input trigger.
            return rules
                .Where(rule => rule.Actions != null && rule.Actions.Any(a => a.ActionType == ActionType.OutputAction)
                || rule.Triggers != null && rule.Triggers.Any(t => t.TriggerType == TriggerType.InputTrigger))
                .ToList();
        }

        private static IList<TurnRulesOnOrOffActionModel> GetTurnRulesOnOrOffActionModels(IEnumerable<RuleModel> rules)
        {
            var actions = new List<TurnRulesOnOrOffActionModel>();
            foreach (var rule in rules)
            {
                // Cast throws InvalidCastException if an action reports TurnRulesOnOrOff but is
                // not a TurnRulesOnOrOffActionModel.
                actions.AddRange(rule.Actions.Where(x => x.ActionType == ActionType.TurnRulesOnOrOff).Cast<TurnRulesOnOrOffActionModel>());
            }

            return actions;
        }

        private static async Task AddIoSpecificRuleInformationAsync(IEnumerable<RuleModel> ioRules, ServerId serverId)
        {
            IList<Configuration.IO.Data.IOPortModel>? ports = await ServiceLocator.Get<IO.IIOPorts>().GetIOPortsNoProgressAsync(serverId);

            if (ports == null)
            {
                // The rules are returned with their IO ports still unset rather than failing the
                // conversion.
                Log.Warn("Could not get ports from server.");
                return;
            }

            foreach (RuleModel rule in ioRules)
            {
                RefreshIncompleteIORule(rule, ports);
            }
        }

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

        private static void RefreshIncompleteIORule(RuleModel rule, IList<Configuration.IO.Data.IOPortModel> ports)
        {
            foreach (var t in rule.Triggers)
            {
                if (t is IOTriggerModel iotrigger)
                {
                    // A missing PortId throws out of the whole list conversion, so one malformed
                    // IO rule fails every rule in the call.
                    if (!iotrigger.PortId.HasValue)
                    {
                        throw new ArgumentException("rule has IO triggers with PortId set to null", nameof(rule));
                    }

                    // Update port in IO triggers
                    if (null == iotrigger.Port)
                    {
                        Log.Debug("Updating missing IO port in trigger.");
                        // First throws InvalidOperationException when the server reports no port
                        // with this id. A port that is already set is kept as it is.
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
                        ioaction.Port = ports.First(port => (port.Id.Value == ioaction.PortId.Value));
                    }
                }
            }
        }
    }
}
