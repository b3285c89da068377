/*
 * Input view model for a text parameter. Each edit is written straight into the StringParameter
 * and sets CanNavigateToNext, and an empty value fails validation.
 */
using System.Linq.Expressions;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;

namespace Client.LiveView.OnScreenControl.UI
{
    public class StringParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly string defaultValue;

        public StringParameterViewModel(StringParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;

            RegisterValidators(() => SelectedValue, () => !string.IsNullOrEmpty(SelectedValue), new NotEmptyOrNullStringValidationRule());
        }

        /// <summary>
        /// Writes to the parameter before Set is called, so the parameter already holds the value
        /// when Set runs.
        /// </summary>
        public string SelectedValue
        {
            get { return Get<string>(); }
            set
            {
                CanNavigateToNext = !string.IsNullOrEmpty(value);
                ((StringParameter)Parameter).SelectedValue = value;
                Set(value);
            }
        }

        /// <summary>
        /// Resets to the default on each load; a null default becomes empty, so the user cannot
        /// continue until text is entered.
        /// </summary>
        public override void OnLoaded()
        {
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
