using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// No text, or a two-letter country code, with the message of its own.
    /// </summary>
    public class CountryCodeOrEmptyValidationRule : CountryCodeValidationRule
    {
        public CountryCodeOrEmptyValidationRule()
            : base(Resources.CountryCodeOrEmptyValidationRule_ErrorMessage)
        {
        }
    }
}
