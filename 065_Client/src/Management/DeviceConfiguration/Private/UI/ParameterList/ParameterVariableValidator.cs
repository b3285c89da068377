namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using Telvonex.UI.Mvvm.Validation;
using System.Text.RegularExpressions;
using Client.Properties;

///
/// A validator for Parameter Variables
///
internal class ParameterVariableValidator : IValidationRule
{
    private readonly string serverNameVariable;
    private readonly string deviceNameVariable;
    private readonly string serialnumberVariable;
    private readonly string timeZoneVariable;

    ///
    /// Initializes a new instance of the  class.
    ///
    public ParameterVariableValidator(string serverNameVariable, string deviceNameVariable, string serialnumberVariable, string timeZoneVariable)
    {
        this.serverNameVariable = serverNameVariable;
        this.deviceNameVariable = deviceNameVariable;
        this.serialnumberVariable = serialnumberVariable;
        this.timeZoneVariable = timeZoneVariable;
    }

    ///
    /// Error message when validation fails
    ///
    public string ErrorMessage => Client.Properties.Resources.ParameterVariableValidator_ErrorMessage;

    ///
    /// Purpose of validation is to validate value against valid values
    ///
    ///  Value to validate
    /// True if validation is successful, else false
    public bool Validate(object value)
    {
        // Non-strings, including null, pass.
        string valueAsString = value as string;
        if (valueAsString == null)
        {
            return true;
        }

        // Matches "$(" followed by one or more characters other than parentheses, then ")".
        // "$(a)-$(b)" yields two matches. Text without variables passes because All() is true on
        // no matches.
        Regex regEx = new Regex(@"\$\([^)(]+?\)");
        // Each match must equal one of the four configured variables exactly, including "$(" and
        // ")". The comparison is ordinal and case-sensitive.
        return regEx.Matches(valueAsString).Cast<Match>().All(match => match.Value == this.serialnumberVariable || match.Value == this.serverNameVariable || match.Value == this.deviceNameVariable || match.Value == this.timeZoneVariable);
    }
}
