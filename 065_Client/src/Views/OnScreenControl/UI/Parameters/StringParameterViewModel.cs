/*
 * Edits a free-text parameter. SelectedValue copies the text into the parameter and allows moving
 * on only when it is non-empty. OnLoaded starts from the parameter's default, or empty text when
 * there is none, which keeps moving on disabled. A not-empty validation rule is registered for
 * SelectedValue.
 */
using Client.Common.UI.ValidationRules;
using Client.Views.OnScreenControl;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class StringParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly string defaultValue;

        public StringParameterViewModel(StringParameter parameter)
        {
            Parameter = parameter;

            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;

            RegisterValidators(() => SelectedValue,
                () => !string.IsNullOrEmpty(SelectedValue),
                new NotEmptyOrNullStringValidationRule());
        }

        public string SelectedValue
        {
            get => Get<string>();
            set
            {
                CanNavigateToNext = !string.IsNullOrEmpty(value);
                var casted = (StringParameter)Parameter;
                casted.SelectedValue = value;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
