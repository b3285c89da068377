/*
 * View model for a choice parameter: it exposes the options and tracks the chosen one, writing its
 * id back into the EnumerationParameter.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    using System.Collections.Generic;
    using System.Linq;

    public class EnumerationParameterViewModel : ComponentActionParameterViewModelBase
    {
        private readonly string defaultValue;

        public EnumerationParameterViewModel(EnumerationParameter parameter)
        {
            this.Parameter = parameter;
            this.InfoText = parameter.DisplayName;
            this.defaultValue = parameter.DefaultValue;
            this.EnumerationValues = parameter.EnumerationValues;
        }

        public IEnumerable<EnumerationValue> EnumerationValues
        {
            get => this.Get<IEnumerable<EnumerationValue>>();
            set => this.Set(value);
        }

        public EnumerationValue SelectedOption
        {
            get => this.Get<EnumerationValue>();
            set
            {
                ((EnumerationParameter)this.Parameter).SelectedValue = value?.Id;
                this.Set(value);
            }
        }

        public override void OnLoaded()
        {
            // Selects the option whose id equals the parameter's DefaultValue; no match leaves
            // nothing selected, which fails validation in the component action view model.
            var defaultOption = this.EnumerationValues.FirstOrDefault(o => o.Id == this.defaultValue);
            this.SelectedOption = defaultOption;
        }
    }
}
