/*
 * Validation rule that rejects a user name matching any entry in a prohibited list, ignoring case
 * under the current culture.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.DevicePassword.Internal.Validators
{
    public class ProhibitedUserNameValidator : IValidationRule
    {
        private readonly IEnumerable<string> prohibitedUserNames;

        public ProhibitedUserNameValidator(IEnumerable<string> prohibitedUserNames)
        {
            Parameter.RequiresNotNull(prohibitedUserNames);

            this.prohibitedUserNames = prohibitedUserNames;
        }

        public string ErrorMessage => Resources.ProhibitedUserNameValidator_Error;

        public bool Validate(object value)
        {
            // A null or non-string value fails validation; the list is enumerated on each call, so
            // later changes to it take effect.
            var userName = value as string;
            return userName != null && !prohibitedUserNames.Any(prohibitedUserName => string.Compare(prohibitedUserName, userName, true, System.Globalization.CultureInfo.CurrentCulture) == 0);
        }
    }
}
