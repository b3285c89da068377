namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Globalization;
    using System.Windows.Controls;

    using Telvonex.UI.Mvvm.Validation;

    /// <summary>
    ///     Validation rule for recording days.
    /// </summary>
    internal class RecordingDaysValidationRule : ValidationRule, IValidationRule
    {
        private readonly int maxDays;

        private readonly int minDays;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RecordingDaysValidationRule" /> class.
        /// </summary>
        /// <param name="message">The error message to be used when the input is invalid.</param>
        /// <param name="minDays">The minimum number of days allowed.</param>
        /// <param name="maxDays">The maximum number of days allowed.</param>
        public RecordingDaysValidationRule(string message, int minDays, int maxDays)
        {
            // The bounds are inclusive: with minDays 1 and maxDays 365, both 1 and 365 pass and 0
            // or 366 fail.
            this.minDays = minDays;
            this.maxDays = maxDays;
            this.Message = message;
            this.ErrorMessage = message;
        }


        /// <summary>
        ///     Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        ///     Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; set; }


        /// <summary>
        ///     Do not use.
        /// </summary>
        public bool Validate(object value)
        {
            // Runs the WPF overload with the current culture and keeps only the valid flag.
            return Validate(value, CultureInfo.CurrentCulture).IsValid;
        }

        /// <summary>
        ///     When overridden in a derived class, performs validation checks on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>
        ///     A <see cref="ValidationResult" /> object.
        /// </returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int result;
            // The input arrives as a string; int.TryParse uses the current culture, and anything
            // that does not parse, including null and empty text, is rejected. A non-string value
            // makes the cast throw.
            if (!int.TryParse((string)value, out result))
            {
                return new ValidationResult(false, this.Message);
            }

            // The range check is skipped for text that did not parse, so the only failure reason
            // shown is the same message either way.
            if (result < this.minDays || result > this.maxDays)
            {
                return new ValidationResult(false, this.Message);
            }

            return ValidationResult.ValidResult;
        }
    }
}
