namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Globalization;
    using System.Windows.Controls;

    using Telvonex.UI.Mvvm.Validation;

    using CA.Core.IO;

    /// <summary>
    ///     ValidationRule to validate network share paths
    /// </summary>
    public class NetworkSharePathValidationRule : ValidationRule, IValidationRule
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkSharePathValidationRule" /> class.
        /// </summary>
        /// <param name="message">The error message to be used when the input is invalid.</param>
        public NetworkSharePathValidationRule(string message)
        {
            // Message is what Validate reports on failure; ErrorMessage is set to the same text so
            // both read alike.
            this.Message = message;
            this.ErrorMessage = message;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkSharePathValidationRule" /> class.
        /// </summary>
        public NetworkSharePathValidationRule()
        { 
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
        ///     A <see cref="T:System.Windows.Controls.ValidationResult" /> object.
        /// </returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The cast throws InvalidCastException if the bound value is not a string; a null
            // value passes through the cast as null.
            string networkSharePath = (string)value;

            // Null and empty are rejected here, before PathUtilities.IsNetworkSharePath is ever
            // called.
            if (string.IsNullOrEmpty(networkSharePath) || !PathUtilities.IsNetworkSharePath(networkSharePath))
            {
                return new ValidationResult(false, this.Message);
            }

            return ValidationResult.ValidResult;
        }
    }
}
