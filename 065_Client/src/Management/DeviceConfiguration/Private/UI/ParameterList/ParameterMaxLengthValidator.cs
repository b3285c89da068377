namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using Telvonex.UI.Mvvm.Validation;
using CA.Core.Properties;

///
/// Validates against max length
///
internal class ParameterMaxLengthValidator : IValidationRule
{
    private readonly int? parameterMaxLength;

    ///
    /// Initializes a new instance of the  class.
    ///
    public ParameterMaxLengthValidator(int? parameterMaxLength)
    {
        this.parameterMaxLength = parameterMaxLength;
    }

    ///
    /// Error message when validation fails
    ///
    public string ErrorMessage => ResourcesExtension.FormatUI(Client.Properties.Resources.ParameterMaxLengthValidator_ErrorMessage, this.parameterMaxLength);

    ///
    /// Purpose of validation is to validate value against valid values
    ///
    ///  Value to validate
    /// True if validation is successful, else false
    public bool Validate(object value)
    {
        // Non-string values, and any value when no maximum is set, always pass. Length counts
        // UTF-16 chars: a maximum of 5 accepts "abcde" and rejects "abcdef".
        if (value is string valueAsString && this.parameterMaxLength != null)
        {
            return valueAsString.Length <= this.parameterMaxLength.Value;
        }

        return true;
    }
}
