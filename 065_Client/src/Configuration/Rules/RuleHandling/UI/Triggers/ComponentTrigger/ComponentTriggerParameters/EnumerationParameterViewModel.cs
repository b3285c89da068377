/*
 * Editor view model for an enumeration parameter: it exposes the options and keeps the model's
 * SelectedValue in step with SelectedOption.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    using System.Collections.Generic;
    using System.Linq;

    public class EnumerationParameterViewModel : ComponentTriggerParameterViewModelBase
    {
        /// <summary>
        /// Option id to preselect when the view loads.
        /// </summary>
        private readonly string defaultValue;

        public EnumerationParameterViewModel(EnumerationParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.DisplayName;

            defaultValue = parameter.DefaultValue;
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
            // An id that matches no option leaves SelectedOption null, which makes the dialog's OK
            // check fail until an option is picked.
            var selectedOption = this.EnumerationValues.FirstOrDefault(o => o.Id == this.defaultValue);
            this.SelectedOption = selectedOption;
        }
    }
}
