/*
 * View model for a free-text configuration parameter; it holds the string value and an optional
 * maximum length, and registers validators for the value. A user edit through ParameterValue also
 * marks the parameter as checked, while UpdateValue sets the value without touching IsChecked.
 */
using System.Linq.Expressions;
using Telvonex.UI.Mvvm.Validation;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList
{
    internal class TextBoxParameterViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Placeholder variables that values may contain; all four are passed to
        /// ParameterVariableValidator.
        /// </summary>
        public static readonly string ServerNameVariable = "$(mgr.ServerName)";
        public static readonly string DeviceNameVariable = "$(mgr.DeviceName)";
        public static readonly string SerialNumberVariable = "$(Properties.System.SerialNumber)";
        public static readonly string ServerTimeZoneVariable = "$(mgr.POSIXTimeZone)";

        private string parameterValue;

        /// <summary>
        /// A view model for the text box-type configuration parameters.
        /// </summary>
        public TextBoxParameterViewModel(string fullName, string niceName, string groupName, ParameterType parameterType, string parameterValue, int? parameterMaxLength = null) :
            base(fullName, niceName, groupName, parameterType)
        {
            this.parameterValue = parameterValue;

            // Must be set before RegisterValidators, because the validator receives the length
            // value at that moment; a later change to ParameterMaxLength is not seen by it.
            ParameterMaxLength = parameterMaxLength;

            RegisterValidators();
        }

        public string ParameterValue 
        {
            get => parameterValue;
            set
            {
                // An unchanged value is ignored; any real change marks the parameter as checked
                // and raises change notifications for all properties.
                if (parameterValue != value)
                {
                    parameterValue = value;
                    IsChecked = true;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public string InsertText
        {
            get => Get<string>();
            set => Set(value);
        }

        public int? ParameterMaxLength { get; set; }


        public override void UpdateValue(string newValue)
        {
            // Writes the backing field directly, so IsChecked keeps its current value.
            parameterValue = newValue;
            NotifyAllPropertiesChanged();
        }

        protected override string GetValueAsString()
        {
            return ParameterValue;
        }

        private void RegisterValidators()
        {
            RegisterValidators(
                () => ParameterValue,
                new ParameterVariableValidator(ServerNameVariable, DeviceNameVariable, SerialNumberVariable, ServerTimeZoneVariable),
                new ParameterMaxLengthValidator(ParameterMaxLength));
        }
    }
}
