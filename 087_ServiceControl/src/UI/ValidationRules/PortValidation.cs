/*
 * Accepts a value only when its string form parses as an integer within inclusive bounds, 1 to
 * 65535 unless the caller sets others.
 */
namespace ServiceControl.UI.ValidationRules
{
    using System.Globalization;
    using Telvonex.UI.Mvvm.Validation;

    internal class PortValidation : IValidationRule
    {
        private readonly int portMaxLimit;
        private readonly int portMinLimit;

        /// <summary>
        /// The maximum comes first in the parameter list, ahead of the minimum.
        /// </summary>
        public PortValidation(int portMaxLimit = 65535, int portMinLimit = 1)
        {
            this.portMaxLimit = portMaxLimit;
            this.portMinLimit = portMinLimit;
        }

        public string ErrorMessage
        {
            get
            {
                // The message receives the minimum first, then the maximum.
                return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Validation_Port, this.portMinLimit, this.portMaxLimit);
            }
        }
        
        public bool Validate(object value)
        {
            if (value == null)
            {
                return false;
            }

            int port;

            // With the defaults, "8080" passes, while "0", "70000" and "80a" fail.
            if (int.TryParse(value.ToString(), out port) && port >= this.portMinLimit && port <= this.portMaxLimit)
            {
                return true;
            }

            return false;
        }
    }
}
