/*
 * Wraps an EnumerationParameter for display: the options and info text come from the parameter,
 * and the default value is kept so an option can be preselected on load. Setting SelectedOption
 * also writes the option id, or null, into the parameter's SelectedValue, which keeps the
 * parameter and view model in step. If no option id equals the default, OnLoaded leaves the
 * selection null.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
    using System.Collections.Generic;
    using System.Linq;

    public class EnumerationParameterViewModel : PluginActionParameterViewModelBase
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
            get { return this.Get<IEnumerable<EnumerationValue>>(); }
            set { this.Set(value); }
        }

        public EnumerationValue SelectedOption
        {
            get { return this.Get<EnumerationValue>(); }
            set 
            { 
                ((EnumerationParameter)this.Parameter).SelectedValue = value?.Id;
                this.Set(value); 
            }
        }

        public override void OnLoaded()
        {
            var selected =
                this.EnumerationValues.FirstOrDefault(o => o.Id == this.defaultValue);
            this.SelectedOption = selected;
        }
    }
}
