/*
 * Lets the user choose one component trigger for the server, component and group named by
 * TriggerInstance, edit that trigger's parameters, and write the result back into TriggerInstance
 * on OK. OnLoaded pulls matching triggers from the cache service, and UpdateTriggers sorts them,
 * picks the selection and builds one editor view model per parameter. While the dialog is loaded,
 * cache change events rerun that path until OnUnloaded unsubscribes. TriggerData holds the values
 * that seed the editors; it is filled from TriggerInstance and rewritten on OK. ServerId and
 * TriggerInstance must be set before OnLoaded, because every filter reads them.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Extensions;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common.Cache.ComponentTriggers;
    using Client.Common.Cache.ComponentTriggers.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;
    using Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters;
    using Client.Application.Help;

    public class ComponentTriggerDialogViewModel : DialogViewModelBase, IHelpTopic
    {
        /// <summary>
        /// Source of the trigger and trigger-group lists, and of the ComponentTriggersChanged event
        /// that is subscribed while the dialog is loaded.
        /// </summary>
        private readonly IComponentTriggerCacheService componentTriggerCacheService;

        public ComponentTriggerDialogViewModel(IComponentTriggerCacheService componentTriggerCacheService,
            string groupName)
        {
            this.componentTriggerCacheService = componentTriggerCacheService;
            this.GroupName = groupName;
        }

        public ServerId ServerId
        {
            get => this.Get<ServerId>();
            set => this.Set(value);
        }

        public string GroupName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string HelpTopic
        {
            get
            {
                // The filter dereferences TriggerInstance. A non-blank HelpTopicId from the
                // matching group wins; otherwise, including when no group matches, the fixed
                // "add-triggers" topic is returned.
                var componentTriggerGroup = this.componentTriggerCacheService
                    .GetComponentTriggerGroups(t => t.ServerId == this.ServerId && 
                                                    t.ComponentId == this.TriggerInstance.ComponentId && 
                                                    t.ComponentTriggerGroupId == this.TriggerInstance.GroupId)
                    .FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(componentTriggerGroup?.HelpTopicId))
                {
                    return componentTriggerGroup.HelpTopicId;
                }

                return "add-triggers";
            }
        }

        public ComponentTriggerInstanceModel TriggerInstance
        {
            get => this.Get<ComponentTriggerInstanceModel>();
            set => this.Set(value);
        }

        /// <summary>
        /// The outer key is ComponentTriggerId and the inner map goes from parameter id to value
        /// text. Only PopulateComponentTriggerParameterValues and OnOk write to it; changing
        /// SelectedTrigger alone stores nothing here.
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> TriggerData { get; set; } =
            new Dictionary<string, IDictionary<string, string>>();

        public IReadOnlyList<Common.Cache.ComponentTriggers.Data.ComponentTrigger> Triggers
        {
            get => this.Get<IReadOnlyList<Common.Cache.ComponentTriggers.Data.ComponentTrigger>>();
            set => this.Set(value);
        }

        public Common.Cache.ComponentTriggers.Data.ComponentTrigger SelectedTrigger
        {
            get => this.Get<Common.Cache.ComponentTriggers.Data.ComponentTrigger>();
            set
            {
                // The value must be stored before the rebuild below, because
                // GetComponentTriggerParameterViewModels looks up stored values under
                // this.SelectedTrigger's id. A null selection yields an empty list.
                this.Set(value);
                // Update contents of parameterViewModels to match selected trigger
                this.TriggerParameterViewModels = this.GetComponentTriggerParameterViewModels(this.SelectedTrigger);
            }
        }

        public IReadOnlyList<ComponentTriggerParameterViewModelBase> TriggerParameterViewModels
        {
            get => this.Get<IReadOnlyList<ComponentTriggerParameterViewModelBase>>();
            set => this.Set(value);
        }

        public TimeSpan Hysteresis
        {
            get => this.Get<TimeSpan>();
            set => this.Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            var componentTriggers = this.componentTriggerCacheService.GetComponentTriggers(x =>
                x.ServerId == this.ServerId && 
                x.ComponentId == this.TriggerInstance.ComponentId && 
                x.ComponentTriggerGroupId == this.TriggerInstance.GroupId);

            this.UpdateTriggers(componentTriggers);

            // The handler is attached only after the initial query, and OnUnloaded removes the
            // same handler; without that removal it would stay attached to the cache service.
            this.componentTriggerCacheService.ComponentTriggersChanged += this.OnComponentTriggersChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.componentTriggerCacheService.ComponentTriggersChanged -= this.OnComponentTriggersChanged;
        }

        protected override bool OnOk()
        {
            Log.Info("ControlEvent - OK Clicked");

            // With no selection there is nothing to save, so OK reports failure and
            // TriggerInstance is left untouched.
            if (this.SelectedTrigger == null)
            {
                return false;
            }

            // Any earlier entry for this trigger is replaced with an empty map, so parameter ids
            // missing from the current editors do not linger from a previous save.
            if (this.TriggerData.ContainsKey(this.SelectedTrigger.ComponentTriggerId))
            {
                this.TriggerData.Remove(this.SelectedTrigger.ComponentTriggerId);
            }

            this.TriggerData.Add(this.SelectedTrigger.ComponentTriggerId, new Dictionary<string, string>());

            foreach (var parameterViewModel in this.TriggerParameterViewModels)
            {
                var id = parameterViewModel.Parameter.ParameterId;
                string value = null;
                // A range value is the edited text and an enumeration value is the selected
                // option's id; any other editor type contributes null. A null SelectedOption would
                // throw here, but OnOkCanExecute returns false in that case.
                if (parameterViewModel is RangeParameterViewModel rangeParameterViewModel)
                {
                    value = rangeParameterViewModel.SelectedValue;
                }
                else if (parameterViewModel is EnumerationParameterViewModel enumerationParameterViewModel)
                {
                    value = enumerationParameterViewModel.SelectedOption.Id;
                }

                // Dictionary.Add throws ArgumentException if two parameters share an id.
                this.TriggerData[this.SelectedTrigger.ComponentTriggerId].Add(id, value);
            }

            this.TriggerInstance.TriggerId = this.SelectedTrigger.ComponentTriggerId;
            this.TriggerInstance.Hysteresis = this.Hysteresis;
            // The cast succeeds because the entry was created as a Dictionary a few steps above.
            var dict = this.TriggerData[this.SelectedTrigger.ComponentTriggerId];
            this.TriggerInstance.ParameterValues =
                (Dictionary<string, string>) dict;

            return true;
        }

        protected override bool OnOkCanExecute(object parameter)
        {
            // The validity check runs first, and it throws for an unrecognised editor type even
            // when no trigger is selected.
            return this.AreTriggerParameterViewModelsValid() &&
                   this.SelectedTrigger != null;
        }

        private void OnComponentTriggersChanged(object sender, ComponentTriggersEventArgs e)
        {
            // The event's list is filtered by the same server, component and group rule as
            // OnLoaded. Because UpdateTriggers reselects from TriggerInstance, resets Hysteresis
            // from it and rebuilds the editors from TriggerData, any choices made in the dialog
            // but not yet confirmed with OK are replaced on every cache change.
            var componentTriggers = e.ComponentTriggers
                .Where(x =>
                    x.ServerId == this.ServerId && 
                    x.ComponentId == this.TriggerInstance.ComponentId && 
                    x.ComponentTriggerGroupId == this.TriggerInstance.GroupId)
                .ToList();

            this.UpdateTriggers(componentTriggers);
        }

        private void UpdateTriggers(IReadOnlyList<Common.Cache.ComponentTriggers.Data.ComponentTrigger> triggers)
        {
            this.Triggers = triggers.OrderBy(x => x.Name).ToList();
            // Picks the trigger whose id equals TriggerInstance.TriggerId. When TriggerId is null
            // it picks the first trigger after sorting; for example, triggers named "Beta" and
            // "Alpha" with no TriggerId select "Alpha". No match leaves SelectedTrigger null.
            this.SelectedTrigger = this.Triggers.FirstOrDefault(x =>
                x.ServerId == this.ServerId && 
                x.ComponentId == this.TriggerInstance.ComponentId && 
                x.ComponentTriggerGroupId == this.TriggerInstance.GroupId && 
                (this.TriggerInstance.TriggerId == null || x.ComponentTriggerId == this.TriggerInstance.TriggerId));
            this.Hysteresis = this.TriggerInstance.Hysteresis;
            // Setting SelectedTrigger above has already built editors, but on the first load that
            // happened before TriggerData was seeded. The rebuild below runs after seeding, so
            // saved values appear instead of defaults.
            this.PopulateComponentTriggerParameterValues();
            this.TriggerParameterViewModels = this.GetComponentTriggerParameterViewModels(SelectedTrigger);
        }

        /// <summary>
        /// Populates TriggerData values based on previously selected values.
        /// </summary>
        private void PopulateComponentTriggerParameterValues()
        {
            // Without an instance, saved values or a trigger id there is nothing to seed.
            if (this.TriggerInstance == null || this.TriggerInstance.ParameterValues == null || this.TriggerInstance.TriggerId == null)
            {
                return;
            }

            // An entry already present for the trigger is kept as is. Otherwise the instance's
            // values are copied into a new dictionary that is separate from the instance's own
            // collection.
            if (!this.TriggerData.ContainsKey(this.TriggerInstance.TriggerId))
            {
                this.TriggerData.Add(this.TriggerInstance.TriggerId, this.TriggerInstance.ParameterValues.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            }
        }

        private List<ComponentTriggerParameterViewModelBase> GetComponentTriggerParameterViewModels(Common.Cache.ComponentTriggers.Data.ComponentTrigger componentTrigger)
        {
            var parameterViewModels = new List<ComponentTriggerParameterViewModelBase>();

            // A null trigger, null parameters or an empty parameter list all yield an empty list.
            if (componentTrigger?.Parameters == null || componentTrigger.Parameters.IsEmpty())
            {
                return parameterViewModels;
            }

            // Stored values are looked up under SelectedTrigger's id, which is the trigger passed
            // in at both call sites. Parameter types other than range and enumeration are skipped.
            foreach (var parameter in componentTrigger.Parameters)
            {
                switch (parameter)
                {
                    case ComponentTriggerRangeParameter rangeParameter:
                        string defaultValue = null;
                        if (this.TriggerData.TryGetValue(this.SelectedTrigger.ComponentTriggerId, out var triggerDataForComponent) &&
                            triggerDataForComponent.TryGetValue(rangeParameter.Id, out var value))
                        {
                            defaultValue = value;
                        }
                        // Without a stored value, the trigger's default is formatted as text:
                        // DefaultValue 5 gives "5", and a missing default gives "0".
                        defaultValue = defaultValue ?? $"{rangeParameter.DefaultValue.GetValueOrDefault()}";

                        var rangeParameterViewModel = new RangeParameterViewModel(ConvertToRangeParameter(rangeParameter, defaultValue));
                        parameterViewModels.Add(rangeParameterViewModel);
                        break;

                    case ComponentTriggerEnumerationParameter enumParameter:
                        {
                            ComponentTriggerEnumOption option = null;
                            if (this.TriggerData.TryGetValue(this.SelectedTrigger.ComponentTriggerId, out var triggerDataForComponentForOption) &&
                                triggerDataForComponentForOption.TryGetValue(enumParameter.Id, out var optionValue))
                            {
                                // A stored id is used only when exactly one option has it, and an
                                // id that matches no option falls back to DefaultOptionId. If two
                                // options share the id, SingleOrDefault throws
                                // InvalidOperationException.
                                option = enumParameter.Options.SingleOrDefault(o => o.Id == optionValue);
                            }
                            var optionId = option?.Id ?? enumParameter.DefaultOptionId;

                            var enumerationParameterViewModel =
                                new EnumerationParameterViewModel(ConvertToEnumerationParameter(enumParameter,
                                    optionId));
                            parameterViewModels.Add(enumerationParameterViewModel);
                            break;
                        }
                }
            }

            return parameterViewModels;
        }

        /// <summary>
        /// Verifies all trigger parameter view models.
        /// </summary>
        /// <returns>True if all trigger parameter view models pass verification. False if not.</returns>
        private bool AreTriggerParameterViewModelsValid()
        {
            // When no editors have been built yet, the check counts as valid.
            if(this.TriggerParameterViewModels == null)
            {
                return true;
            }

            foreach(var vm in this.TriggerParameterViewModels)
            {
                switch (vm)
                {
                    case RangeParameterViewModel rangeParameterViewModel:
                        if (!rangeParameterViewModel.ValidateView())
                        {
                             return false;
                        }
                        break;

                    case EnumerationParameterViewModel enumParameterViewModel:
                        if (enumParameterViewModel.SelectedOption == null)
                        {
                            return false;
                        }
                        break;

                    default:
                        // An editor type other than range or enumeration stops validation with an
                        // exception instead of passing.
                        throw new NotImplementedException($"Unknown Parameter viewmodel {vm.GetType()}");
                }
            }

            return true;
        }

        private static RangeParameter ConvertToRangeParameter(ComponentTriggerRangeParameter rangeParam, string defaultValue)
        {
            // A missing Min or Max becomes int.MinValue or int.MaxValue, so an open side spans the
            // whole int range. DefaultValue is the text the caller has already resolved.
            return new RangeParameter
            {
                ParameterId = rangeParam.Id,
                DisplayName = rangeParam.Name,
                Minimum = rangeParam.Min ?? int.MinValue,
                Maximum = rangeParam.Max ?? int.MaxValue,
                DefaultValue = defaultValue
            };
        }

        private static EnumerationParameter ConvertToEnumerationParameter(ComponentTriggerEnumerationParameter enumParam, string defaultValue)
        {
            // Each option becomes an EnumerationValue with the same id and name. DefaultValue here
            // carries the id of the option to preselect.
            var enumerationValues = enumParam.Options.Convert(option => ConvertToEnumerationValue(option));
            return new EnumerationParameter
            {
                ParameterId = enumParam.Id,
                DisplayName = enumParam.Name,
                EnumerationValues = enumerationValues.ToList(),
                DefaultValue = defaultValue
            };
        }

        private static EnumerationValue ConvertToEnumerationValue(ComponentTriggerEnumOption option)
        {
            return new EnumerationValue(option.Id, option.Name);
        }
    }
}
