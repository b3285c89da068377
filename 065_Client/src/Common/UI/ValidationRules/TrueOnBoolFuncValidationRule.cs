using System;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Valid while BoolFunc returns true; without BoolFunc, valid when the value is true.
    /// </summary>
    public class TrueOnBoolFuncValidationRule : IValidationRule
    {
        public TrueOnBoolFuncValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public Func<bool> BoolFunc { get; set; }

        public bool Validate(object value)
        {
            return BoolFunc != null ? BoolFunc() : value is true;
        }
    }
}
