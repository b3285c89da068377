/*
 * Edits one rule action that runs a chosen action of a component: the user picks an action from
 * the component's list and fills in its parameters. InitializeInternalAsync adopts or creates the
 * ComponentActionModel, seeds ActionData with any saved values and assigns SelectedAction, whose
 * setter rebuilds InputViewModels through GetComponentActionParameterViewModels. ActionData, keyed
 * by action id and then parameter id, lets those builders prefer saved values over parameter
 * defaults. TryGetAndValidateAsync checks the inputs, then reads each parameter view model back
 * into strings stored both in ActionData and in the model's ActionData.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using Client.Common.Cache.ComponentActions.Data;
    using Client.Common.Telemetering;
    using Client.Configuration.Rules.RuleHandling.Data.Actions;
    using Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters;


    using JetBrains.Annotations;
    using WindowsClientApi.Services.ComponentActions.Dtos;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Actions;

    internal class ComponentActionViewModel : SelectableActionViewModelBase
    {
        /// <summary>
        /// All actions offered for this component; SelectedAction is resolved against this list,
        /// and its first entry is the fallback when a model has no action id.
        /// </summary>
        private readonly IReadOnlyList<ComponentAction> actions;

        /// <summary>
        /// The base receives the name twice and a form of it lower-cased with invariant rules and
        /// with spaces replaced by underscores, so "Open Gate" becomes "open_gate".
        /// </summary>
        public ComponentActionViewModel(string componentId, string name, string description, string helpTopicId, ComponentActionGroupStatus status, IReadOnlyList<ComponentAction> actions)
            : base(name, name, description, ActionType.ComponentAction, name.ToLowerInvariant().Replace(' ', '_'), UserInteractionTelemetryResources.ComponentAction, helpTopicId)
        {
            this.actions = actions;

            this.ComponentId = componentId;
            this.ActionStatus = ComponentActionHelper.GetComponentActionGroupStatusString(status);

            this.ActionData = new Dictionary<string, IDictionary<string, string>>();

            // Maps action id to display name for the selection list; ToDictionary throws
            // ArgumentException if two actions share an id.
            this.ComponentActionDictionary = actions.ToDictionary(pa => pa.ComponentActionId, pa => pa.Name);
            this.InputViewModels = new List<ComponentActionParameterViewModelBase>();
        }

        public ComponentActionModel ComponentActionModel
        {
            get => this.Get<ComponentActionModel>();
            set => this.Set(value);
        }

        public IDictionary<string, string> ComponentActionDictionary
        {
            get => this.Get<IDictionary<string, string>>();
            set => this.Set(value);
        }

        public string SelectedAction
        {
            get => this.Get<string>();
            set
            {
                // The value is stored first because the parameter builders look up saved values
                // under SelectedAction; the rebuild also writes into ComponentActionModel, so that
                // model must be set before the first assignment.
                this.Set(value);
                // Matching also on ComponentId skips actions of another component; when nothing
                // matches, the null result clears the inputs.
                var action = this.actions.FirstOrDefault(pa => pa.ComponentId == this.ComponentId && pa.ComponentActionId == value);
                this.UpdateViewModelsForSelectedAction(action);
            }
        }

        public IList<ComponentActionParameterViewModelBase> InputViewModels
        {
            get => this.Get<IList<ComponentActionParameterViewModelBase>>();
            set => this.Set(value);
        }

        public string ComponentId { get; }

        public IDictionary<string, IDictionary<string, string>> ActionData
        {
            get => this.Get<IDictionary<string, IDictionary<string, string>>>();
            set => this.Set(value);
        }

        public override Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // On failure the model is returned as it stands, together with false, so nothing from
            // the inputs is written into it.
            if (!this.Validate())
            {
                return Task.FromResult((false, (ActionModel)this.ComponentActionModel));
            }

            // Update values from View
            this.ComponentActionModel.ComponentActionId = this.SelectedAction;

            // Dictionary.Add throws on an existing key, so the old entry for this action is
            // removed first; the fresh dictionaries also drop values of parameters that are no
            // longer shown.
            this.ActionData.Remove(this.SelectedAction);
            this.ActionData.Add(this.SelectedAction, new Dictionary<string, string>());
            this.ComponentActionModel.ActionData = new Dictionary<string, string>();

            foreach (var inputViewModel in this.InputViewModels)
            {
                var parameterId = inputViewModel.Parameter.ParameterId;
                string defaultValue = null;
                // Each kind yields its value as a string: an enumeration gives its option id,
                // which validation has already checked is not null, and a check box gives "True"
                // or "False", which bool.TryParse reads back on the next edit. An input of any
                // other kind stores null.
                switch (inputViewModel)
                {
                    case RangeParameterViewModel rangeParameterViewModel:
                        defaultValue = rangeParameterViewModel.SelectedValue;
                        break;
                    case EnumerationParameterViewModel enumerationParameterViewModel:
                        defaultValue = enumerationParameterViewModel.SelectedOption.Id;
                        break;
                    case TextFieldParameterViewModel textFieldParameterViewModel:
                        defaultValue = textFieldParameterViewModel.SelectedValue;
                        break;
                    case TextBoxParameterViewModel textBoxParameterViewModel:
                        defaultValue = textBoxParameterViewModel.SelectedValue;
                        break;
                    case CheckBoxParameterViewModel checkBoxParameterViewModel:
                        defaultValue = checkBoxParameterViewModel.SelectedValue.ToString();
                        break;
                }

                // Both dictionaries receive the same pairs; a repeated parameter id makes Add
                // throw.
                this.ActionData[this.SelectedAction].Add(parameterId, defaultValue);
                this.ComponentActionModel.ActionData.Add(parameterId, defaultValue);
            }

            return Task.FromResult((true, (ActionModel)this.ComponentActionModel));
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, [CanBeNull] ActionModel modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
        {
            // An existing ComponentActionModel is edited in place; a null model or one of another
            // type is replaced by a new one for this component.
            this.ComponentActionModel = (modelToEdit as ComponentActionModel) is { } typedModel
                ? typedModel
                : new ComponentActionModel(null, null, this.ServerId, this.Name)
                {
                    ComponentId = this.ComponentId,
                };

            // Falls back to the first action when the model has no id; First throws
            // InvalidOperationException if the action list is empty.
            var actionId = !string.IsNullOrWhiteSpace(this.ComponentActionModel.ComponentActionId)
                ? this.ComponentActionModel.ComponentActionId
                : this.actions.First().ComponentActionId;

            // Saved values are filed only under the model's action id, so switching to another
            // action shows that action's defaults. The model's dictionary is stored by reference,
            // so the two share it until TryGetAndValidateAsync replaces both.
            this.ActionData.Clear();

            if (this.ComponentActionModel.ActionData != null)
            {
                this.ActionData.Add(actionId, this.ComponentActionModel.ActionData);
            }

            // This updates the parameters views via the setter of SelectedAction.
            this.SelectedAction = actionId;

            return Task.CompletedTask;
        }

        protected override bool OnValidate()
        {
            // Passes only when every input is valid and an action is selected.
            return this.IsInputViewModelValid() && !string.IsNullOrEmpty(this.SelectedAction);
        }

        /// <summary>
        /// A null action, from an id that matched nothing, leaves no inputs and sets the model's
        /// group, component and action ids to null.
        /// </summary>
        private void UpdateViewModelsForSelectedAction(ComponentAction componentAction)
        {
            this.InputViewModels = this.GetComponentActionParameterViewModels(componentAction);

            this.ComponentActionModel.GroupName = componentAction?.GroupName;
            this.ComponentActionModel.ComponentId = componentAction?.ComponentId;
            this.ComponentActionModel.ComponentActionId = componentAction?.ComponentActionId;
        }

        private List<ComponentActionParameterViewModelBase> GetComponentActionParameterViewModels(ComponentAction componentAction)
        {
            var viewModels = new List<ComponentActionParameterViewModelBase>();

            // An action without parameters gets an empty list rather than null.
            if (componentAction?.Parameters is null || componentAction.Parameters.IsEmpty())
            {
                return viewModels;
            }

            foreach (var param in componentAction.Parameters)
            {
                // Each kind prefers a value saved under SelectedAction and otherwise falls back to
                // the parameter's own default; parameter kinds not listed here get no input.
                switch (param)
                {
                    case ComponentActionRangeParameter rangeParam:
                    {
                        string defaultValue = null;
                        // Handle if we have values in the model because we are editing an existing action
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var existingActionValues)
                            && existingActionValues.TryGetValue(rangeParam.Id, out var modelValue))
                        {
                            defaultValue = modelValue;
                        }
                        else
                        {
                            if (rangeParam.DefaultValue != null)
                            {
                                var value = rangeParam.DefaultValue.Value;
                                // Formatted with the invariant culture so the number reads the
                                // same on any locale, e.g. 1500 becomes "1500" with no group
                                // separator.
                                defaultValue = value.ToString(CultureInfo.InvariantCulture);
                            }
                        }

                        var paramViewModel = new RangeParameterViewModel(ComponentActionHelper.ConvertToRangeParameter(rangeParam, defaultValue));
                        viewModels.Add(paramViewModel);
                        break;
                    }

                    case ComponentActionEnumerationParameter enumParam:
                    {
                        ComponentActionEnumOption selectedOption = null;
                        // Handle if we have values in the model because we are editing an existing action
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var existingActionValues)
                            && existingActionValues.TryGetValue(enumParam.Id, out var optionValue))
                        {
                            // SingleOrDefault gives null when the saved id is not among the
                            // options, leaving no selection, so validation fails until one is
                            // chosen; it throws if two options share the id.
                            selectedOption = enumParam.Options.SingleOrDefault(o => o.Id == optionValue);
                        }
                        else
                        {
                            if (enumParam.DefaultOptionId != null)
                            {
                                selectedOption = enumParam.Options.SingleOrDefault(o => o.Id == enumParam.DefaultOptionId);
                            }
                        }

                        var paramViewModel = new EnumerationParameterViewModel(ComponentActionHelper.ConvertToEnumerationParameter(enumParam, selectedOption?.Id));
                        viewModels.Add(paramViewModel);
                        break;
                    }

                    case ComponentActionTextFieldParameter textParam:
                    {
                        string defaultValue = null;
                        // Handle if we have values in the model because we are editing an existing action
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var existingActionValues)
                            && existingActionValues.TryGetValue(textParam.Id, out var modelValue))
                        {
                            defaultValue = modelValue;
                        }
                        else
                        {
                            if (textParam.DefaultText != null)
                            {
                                defaultValue = textParam.DefaultText;
                            }
                        }

                        var paramViewModel = new TextFieldParameterViewModel(
                            ComponentActionHelper.ConvertToTextFieldParameter(textParam, defaultValue));
                        viewModels.Add(paramViewModel);
                        break;
                    }

                    case ComponentActionTextBoxParameter textBoxParam:
                    {
                        // A text box starts empty unless a saved value exists, since there is no
                        // parameter default read for it here.
                        string defaultValue = null;
                        // Handle if we have values in the model because we are editing an existing action
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var existingActionValues)
                            && existingActionValues.TryGetValue(textBoxParam.Id, out var modelValue))
                        {
                            defaultValue = modelValue;
                        }

                        var paramViewModel = new TextBoxParameterViewModel(
                            ComponentActionHelper.ConvertToTextBoxParameter(textBoxParam, defaultValue));
                        viewModels.Add(paramViewModel);
                        break;
                    }

                    case ComponentActionCheckBoxParameter checkBoxParam:
                    {
                        // Handle if we have values in the model because we are editing an existing action
                        var selectedValue = false;
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var existingActionValues)
                            && existingActionValues.TryGetValue(checkBoxParam.Id, out var modelValue))
                        {
                            // A value that does not parse leaves the box unchecked, because
                            // TryParse sets false on failure.
                            _ = bool.TryParse(modelValue, out selectedValue);
                        }

                        var paramViewModel = new CheckBoxParameterViewModel(
                            ComponentActionHelper.ConvertToCheckBoxParameter(checkBoxParam, selectedValue));
                        viewModels.Add(paramViewModel);
                        break;
                    }
                }
            }

            return viewModels;
        }

        private bool IsInputViewModelValid()
        {
            var valid = true;
            // The check at the top of the loop stops at the first invalid input; an empty list
            // counts as valid, and an input of another kind keeps the previous result.
            foreach (var inputViewModel in this.InputViewModels)
            {
                if (!valid)
                {
                    break;
                }

                switch (inputViewModel)
                {
                    case RangeParameterViewModel rangeParameterViewModel:
                        valid = rangeParameterViewModel.ValidateView();
                        break;

                    case EnumerationParameterViewModel enumerationParameterViewModel:
                        valid = enumerationParameterViewModel.SelectedOption != null;
                        break;

                    case TextFieldParameterViewModel textFieldParameterViewModel:
                        valid = textFieldParameterViewModel.ValidateView();
                        break;

                    case TextBoxParameterViewModel textBoxParameterViewModel:
                        valid = textBoxParameterViewModel.ValidateView();
                        break;

                    case CheckBoxParameterViewModel checkBoxParameterViewModel:
                        valid = true;
                        break;
                }
            }

            return valid;
        }
    }
}
