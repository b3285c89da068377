/*
 * Edits a free-text parameter. Any non-empty text enables Next and is written straight into the
 * parameter, and loading fills in the default value or an empty string.
 */
using Telvonex.UI.Mvvm;

namespace Client.LiveView.CameraFeatures.UI
{
    public class StringParameterViewModel : CameraFeatureParameterViewModelBase
    {
        private readonly string defaultValue;

        public StringParameterViewModel(StringParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;

            // The validator runs only for non-empty text, so an empty field disables Next without
            // showing a rule error.
            RegisterValidators(() => SelectedValue, () => !string.IsNullOrEmpty(SelectedValue), new Common.UI.ValidationRules.NotEmptyOrNullStringValidationRule());
        }

        public string SelectedValue
        {
            get { return Get<string>(); }
            set
            {
                // Empty text still reaches the parameter, but Next stays disabled until something
                // is typed.
                CanNavigateToNext = !string.IsNullOrEmpty(value);
                ((StringParameter)Parameter).SelectedValue = value;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
