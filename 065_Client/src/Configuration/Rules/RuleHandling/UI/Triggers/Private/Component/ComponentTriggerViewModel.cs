/*
 * Lets the user pick one of a component's triggers and edit that trigger's range and enumeration
 * parameters, then writes the result into a ComponentTriggerModel. InitializeInternalAsync takes
 * or creates the model, selects a trigger, copies saved parameter values into TriggerData and
 * builds one parameter view model per parameter, seeded from TriggerData or the parameter's
 * default. TryGetAndValidateAsync validates, then rebuilds the selected trigger's TriggerData
 * entry from the current view models and hands it to the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component.Parameters;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component
{
    // inside the namespace: ComponentTrigger is this class, not the parent namespace Triggers.ComponentTrigger
    using Client.Common.Cache.ComponentTriggers.Data;

    internal class ComponentTriggerViewModel : SelectableTriggerViewModelBase
    {
        /// <summary>
        /// Filled once in the constructor, sorted by Name, so a model without a TriggerId gets the
        /// alphabetically first trigger.
        /// </summary>
        public IConcurrentObservableCollection<ComponentTrigger> Triggers { get; } = new ConcurrentObservableCollection<ComponentTrigger>();
        /// <summary>
        /// Keyed by ComponentTriggerId, each entry maps parameter id to value text. Entries are
        /// written only at initialization and on successful validation, so switching triggers
        /// rebuilds view models from stored values, not from unsaved edits.
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> TriggerData { get; } = new Dictionary<string, IDictionary<string, string>>();

        /// <summary>
        /// The fifth base argument is the name lowercased with spaces turned into underscores, so
        /// "Door Open" becomes "door_open".
        /// </summary>
        public ComponentTriggerViewModel(string componentId, string groupId, string name, string description, string helpTopicId, IReadOnlyList<ComponentTrigger> triggers)
            : base(name, name, description, TriggerType.Component, name.ToLowerInvariant().Replace(' ', '_'), UserInteractionTelemetryResources.ComponentTrigger, helpTopicId)
        {
            Triggers.AddRange(triggers.OrderBy(x => x.Name));
            ComponentId = componentId;
            GroupId = groupId;
        }

        public string ComponentId { get; }

        public string GroupId { get; }

        public ComponentTriggerModel? ComponentTriggerModel
        {
            get => Get<ComponentTriggerModel>();
            set => Set(value);
        }

        public ComponentTrigger? SelectedTrigger
        {
            get => Get<ComponentTrigger?>();
            set
            {
                Set(value);
                // Set runs first because GetComponentTriggerParameterViewModels reads
                // SelectedTrigger for its TriggerData lookup; a null value yields an empty list
                // and clears the model's TriggerId.
                TriggerParameterViewModels = GetComponentTriggerParameterViewModels(value);
                if (ComponentTriggerModel != null)
                    ComponentTriggerModel.TriggerId = value?.ComponentTriggerId;
            }
        }

        public IReadOnlyList<ComponentTriggerParameterViewModelBase>? TriggerParameterViewModels
        {
            get => Get<IReadOnlyList<ComponentTriggerParameterViewModelBase>?>();
            set => Set(value);
        }

        /// <summary>
        /// Stored on the model, so it reads as zero and ignores writes until a model exists; the
        /// setter raises the change notification itself because it bypasses Set.
        /// </summary>
        public TimeSpan Hysteresis
        {
            get => ComponentTriggerModel?.Hysteresis ?? TimeSpan.Zero;
            set
            {
                if (ComponentTriggerModel is null)
                    return;
                ComponentTriggerModel.Hysteresis = value;
                OnPropertyChanged(nameof(Hysteresis));
            }
        }

        public override Task<(bool, TriggerModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            if (!Validate())
                return Task.FromResult((false, (TriggerModel)ComponentTriggerModel));

            // Dropping the earlier entry means the rebuilt dictionary holds only the parameters
            // currently shown.
            if (TriggerData.ContainsKey(SelectedTrigger.ComponentTriggerId))
                TriggerData.Remove(SelectedTrigger.ComponentTriggerId);

            TriggerData.Add(SelectedTrigger.ComponentTriggerId, new Dictionary<string, string>());

            foreach (var parameter in TriggerParameterViewModels)
            {
                var parameterId = parameter.Parameter.ParameterId;
                string? parameterValue = null;
                // Range parameters contribute their SelectedValue text and enumerations the
                // selected option's Id; any other type adds null. Dictionary.Add throws if two
                // parameters share an id.
                if (parameter is RangeParameterViewModel rangeParam)
                    parameterValue = rangeParam.SelectedValue;
                else if (parameter is EnumerationParameterViewModel enumParam)
                    parameterValue = enumParam.SelectedOption.Id;

                TriggerData[SelectedTrigger.ComponentTriggerId].Add(parameterId, parameterValue);
            }

            var data = TriggerData[SelectedTrigger.ComponentTriggerId];
            // The entry was created as a Dictionary, so the cast succeeds and the model holds the
            // same instance as TriggerData, not a copy.
            ComponentTriggerModel.ParameterValues = data as Dictionary<string, string>;
            return Task.FromResult<(bool, TriggerModel)>((true, ComponentTriggerModel));
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule,
            TriggerModel modelToEdit,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // A model of another type, or none, is replaced by a new one tied to this view model's
            // ServerId, ComponentId and GroupId.
            ComponentTriggerModel = modelToEdit as ComponentTriggerModel ?? new ComponentTriggerModel(null, null, ServerId, ComponentId, GroupId);

            TriggerData.Clear();

            // Populate existing data if they exist
            SelectedTrigger = Triggers.FirstOrDefault(x => ComponentTriggerModel.TriggerId == null || x.ComponentTriggerId == ComponentTriggerModel.TriggerId);
            // Must follow the selection above, whose setter overwrote TriggerId with the chosen
            // trigger's id, or null when no trigger matched. Saved values are copied, so edits
            // reach the model only through TryGetAndValidateAsync.
            PopulateComponentTriggerParameterValues();

            // Rebuilt because the view models made by the SelectedTrigger setter saw an empty
            // TriggerData; this pass picks up the values just copied.
            TriggerParameterViewModels = GetComponentTriggerParameterViewModels(SelectedTrigger);
            OnPropertyChanged(nameof(Hysteresis));

            return Task.CompletedTask;
        }

        protected override bool OnValidate()
        {
            return AreTriggerParameterViewModelsValid() && SelectedTrigger != null;
        }

        private void PopulateComponentTriggerParameterValues()
        {
            if (ComponentTriggerModel is null || ComponentTriggerModel.ParameterValues is null || ComponentTriggerModel.TriggerId is null)
                return;

            if (!TriggerData.ContainsKey(ComponentTriggerModel.TriggerId))
                TriggerData.Add(ComponentTriggerModel.TriggerId, ComponentTriggerModel.ParameterValues.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
        }

        private List<ComponentTriggerParameterViewModelBase> GetComponentTriggerParameterViewModels(ComponentTrigger? componentTrigger)
        {
            var viewModels = new List<ComponentTriggerParameterViewModelBase>();

            // No trigger, or one without parameters, gives an empty list, which
            // AreTriggerParameterViewModelsValid accepts.
            if (componentTrigger?.Parameters is null || componentTrigger.Parameters.IsEmpty())
                return viewModels;

            foreach (var parameter in componentTrigger.Parameters)
            {
                if (parameter is ComponentTriggerRangeParameter rangeParameter)
                {
                    string? paramValue = null;
                    if (TriggerData.TryGetValue(SelectedTrigger.ComponentTriggerId, out var data) && data.TryGetValue(rangeParameter.Id, out var value))
                        paramValue = value;
                    // A stored value wins; otherwise DefaultValue is formatted as text, and a
                    // missing default becomes its type's default value.
                    paramValue ??= $"{rangeParameter.DefaultValue.GetValueOrDefault()}";

                    // ConvertToRangeParameter maps a missing Min or Max to int.MinValue or
                    // int.MaxValue.
                    var rangeParam = new RangeParameterViewModel(ComponentTriggerHelper.ConvertToRangeParameter(rangeParameter, paramValue));
                    viewModels.Add(rangeParam);
                }
                else if (parameter is ComponentTriggerEnumerationParameter enumerationParameter)
                {
                    string? optionValue = null;
                    ComponentTriggerEnumOption? option = null;
                    // A stored option id counts only if one option has it: SingleOrDefault throws
                    // when several do, and an unknown id falls back to DefaultOptionId.
                    if (TriggerData.TryGetValue(SelectedTrigger.ComponentTriggerId, out var data) && data.TryGetValue(enumerationParameter.Id, out optionValue))
                        option = enumerationParameter.Options.SingleOrDefault(o => o.Id == optionValue);

                    var defaultOption = option?.Id ?? enumerationParameter.DefaultOptionId;
                    var enumParam = new EnumerationParameterViewModel(ComponentTriggerHelper.ConvertToEnumerationParameter(enumerationParameter, defaultOption));
                    viewModels.Add(enumParam);
                }

            }

            return viewModels;
        }

        private bool AreTriggerParameterViewModelsValid()
        {
            if (TriggerParameterViewModels is null)
                return true;

            foreach (var viewModel in TriggerParameterViewModels)
            {
                if (viewModel is RangeParameterViewModel rangeParam)
                {
                    if (!rangeParam.ValidateView())
                        return false;
                }
                else if (viewModel is EnumerationParameterViewModel enumParam)
                {
                    // An enumeration is valid only once an option is selected, which OnLoaded does
                    // only when the default id matches an option.
                    if (enumParam.SelectedOption is null)
                        return false;
                }
                else
                {
                    throw new NotImplementedException($"Unknown Parameter viewmodel {viewModel.GetType()}");
                }
            }

            return true;
        }
    }
}
