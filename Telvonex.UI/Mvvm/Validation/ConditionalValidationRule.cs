using System;

namespace Telvonex.UI.Mvvm.Validation
{
    /// <summary>
    /// A rule that applies only while its condition holds (ViewModelBase.RegisterValidators with a condition).
    /// </summary>
    internal sealed class ConditionalValidationRule : IValidationRule
    {
        private readonly Func<bool> condition;
        private readonly IValidationRule rule;

        public ConditionalValidationRule(Func<bool> condition, IValidationRule rule)
        {
            this.condition = condition;
            this.rule = rule;
        }

        public string ErrorMessage => this.rule.ErrorMessage;

        public bool Validate(object value) => !this.condition() || this.rule.Validate(value);
    }
}
