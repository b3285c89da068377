/*
 * Checks the text of a number-input parameter against the integer ranges of its
 * NumberInputParameterViewModel and builds the matching error text. Validate accepts an integer
 * that falls inside any range, or any integer when no ranges exist. ErrorMessage reads the view
 * model's StringValue and ValueRanges when it is called, not the value passed to Validate.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System.Globalization;
using Telvonex.UI.Mvvm.Validation;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

///
/// Validates the number input
///
internal class NumericValidator : IValidationRule
{
    private readonly NumberInputParameterViewModel viewModel;

    ///
    /// Initializes a new instance of the  class.
    ///
    public NumericValidator(NumberInputParameterViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    ///
    /// Error message when validation fails
    ///
    public string ErrorMessage
    {
        get
        {
            // An empty value gets the "not set" message before any range is looked at.
            if (string.IsNullOrEmpty(this.viewModel.StringValue))
            {
                return Client.Properties.Resources.Validator_ValueNotSet;
            }

            // Only a single range gets a bounds-specific message; zero or several ranges fall
            // through to the general message.
            if (this.viewModel.ValueRanges.Count == 1)
            {
                return this.ErrorMessageForOneRange();
            }

            return Client.Properties.Resources.NumericValidator_not_in_one_of_the_given_ranges;
        }
    }

    ///
    /// Purpose of validation is to validate value against valid values
    ///
    ///  Value to validate
    /// True if validation is successful, else false
    public bool Validate(object value)
    {
        if (value == null)
        {
            return false;
        }

        int number;
        // Text that is not an integer fails, including "12.5" and values too large for an int such
        // as "3000000000".
        if (!int.TryParse(value.ToString(), out number))
        {
            return false;
        }

        if (this.viewModel.ValueRanges == null || !this.viewModel.ValueRanges.Any())
        {
            return true;
        }

        // Bounds are inclusive; for example, with ranges 1-5 and 10-10, the number 10 passes and 7
        // fails.
        return this.viewModel.ValueRanges.Any(range => range.Min <= number && number <= range.Max);
    }

    private string ErrorMessageForOneRange()
    {
        var minValue = this.viewModel.ValueRanges.Single().Min;
        var maxValue = this.viewModel.ValueRanges.Single().Max;

        // int.MinValue and int.MaxValue mark an open end, so one range can yield four different
        // messages.
        if (minValue == int.MinValue && maxValue == int.MaxValue)
        {
            return Client.Properties.Resources.NumericValidator_must_be_a_number;
        }

        if (minValue == int.MinValue)
        {
            return string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.NumericValidator_must_be_a_number_To_or_less, maxValue);
        }

        if (maxValue == int.MaxValue)
        {
            return string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.NumericValidator_must_be_a_number_From_or_bigger, minValue);
        }

        return string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.NumericValidator_must_be_a_number_from_From_up_to_To, minValue, maxValue);
    }
}
