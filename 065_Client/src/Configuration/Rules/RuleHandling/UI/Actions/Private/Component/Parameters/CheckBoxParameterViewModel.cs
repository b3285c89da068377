/*
 * View model for a check box parameter: it keeps the starting state taken from the parameter and
 * applies it in OnLoaded.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    public class CheckBoxParameterViewModel : ComponentActionParameterViewModelBase
    {
        private readonly bool defaultValue;

        public CheckBoxParameterViewModel(CheckBoxParameter parameter)
        {
            this.Parameter = parameter;
            this.InfoText = parameter.DisplayName;
            this.defaultValue = parameter.SelectedValue;
        }

        public bool SelectedValue
        {
            get => this.Get<bool>();
            // Setting the value also writes it into the underlying CheckBoxParameter, so the model
            // follows the box.
            set
            {
                ((CheckBoxParameter)this.Parameter).SelectedValue = value;
                this.Set(value);
            }
        }

        public override void OnLoaded()
        {
            this.SelectedValue = this.defaultValue;
        }
    }
}
