using System.Windows;
using Client.Common.UI.ValidationRules;

namespace Client.Views.OnScreenControl.UI
{
    /// <summary>
    /// Collects a free-text parameter; moving to the next step is allowed only when the text is
    /// non-empty.
    /// </summary>
    public class StringParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly string defaultValue;

        public StringParameterViewModel(StringParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;
            
            RegisterValidators(
                () => SelectedValue,
                () => !string.IsNullOrEmpty(SelectedValue),
                new NotEmptyOrNullStringValidationRule());
        }
        
        /// <summary>
        /// Get/Sets the value (string) the string user input container should contain
        /// </summary>
        public string SelectedValue
        {
            get => Get<string>();
            set
            {
                // Every value is written through to the underlying parameter, even empty ones;
                // only the navigation flag reflects validity.
                CanNavigateToNext = !string.IsNullOrEmpty(value);
                ((StringParameter)Parameter).SelectedValue = value;
                Set(value);
            }
        }

        /// <summary>
        /// Called when the UI of the view has loaded
        /// Sets the displayed value of the string user input container to the one defined in the onscreencontrol settings file, if one is defined
        /// </summary>
        public override void OnLoaded()
        {
            // A null default becomes an empty string, so on load navigation stays disabled until
            // the user types something.
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
