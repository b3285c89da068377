using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Any value is valid (a field that may be left empty).
    /// </summary>
    public class AlwaysTrueValidationRule : IValidationRule
    {
        public string ErrorMessage => string.Empty;

        public bool Validate(object value)
        {
            return true;
        }
    }
}
