/*
 * Port-range rule. The value's text must parse as an integer within inclusive limits, which are 1
 * to 65535 unless the constructor is given others. So 0 and 65536 fail while 8080 passes.
 */
using System.Globalization;
using Telvonex.UI.Mvvm.Validation;

namespace Admin.UI.ValidationRules
{
    class PortValidation : IValidationRule
    {
        private int portMaxLimit;
        private int portMinLimit;

        public PortValidation(int portMaxLimit = 65535, int portMinLimit = 1)
        {
            this.portMaxLimit = portMaxLimit;
            this.portMinLimit = portMinLimit;
        }

        /// <summary>
        /// The message is formatted with the minimum first, then the maximum.
        /// </summary>
        public string ErrorMessage => string.Format(CultureInfo.CurrentCulture, Properties.Resources.Validation_Port, portMinLimit, portMaxLimit);

        public bool Validate(object value)
        {
            if (value == null)
            {
                return false;
            }

            int port;

            if (int.TryParse(value.ToString(), out port) && (port >= portMinLimit) && (port <= portMaxLimit))
            {
                return true;
            }

            return false;
        }
    }
}
