using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Text must be no longer than the given number of characters (no text counts as valid).
    /// </summary>
    public class MaximumStringLengthValidationRule : IValidationRule
    {
        private readonly int maximumLength;

        public MaximumStringLengthValidationRule(int maximumLength, string errorMessage)
        {
            this.maximumLength = maximumLength;
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            return !(value is string text) || text.Length <= maximumLength;
        }
    }
}
