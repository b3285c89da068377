using Telvonex.Net;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A host name or IP address, with a ":port" after it only when isAllowingPort is set.
    /// </summary>
    public class HostNameValidation : IValidationRule
    {
        private readonly bool isAllowingPort;

        public HostNameValidation(string errorMessage, bool isAllowingPort = false)
        {
            ErrorMessage = errorMessage;
            this.isAllowingPort = isAllowingPort;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            return HostNameHelper.IsValidHostName(value as string, isAllowingPort);
        }
    }
}
