/*
 * Accepts a tag name only if it is not blank and differs from every name in the supplied list;
 * otherwise it reports the localized name error.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Validators
{
    internal class NewTagNameValidator : IValidationRule
    {
        private readonly IEnumerable<string> existingNames;

        public NewTagNameValidator(IEnumerable<string> existingNames)
        {
            Parameter.RequiresNotNull(existingNames);
            this.existingNames = existingNames;
        }

        public string ErrorMessage => Resources.TagNameDialogViewModel_NameError;

        public bool Validate(object value)
        {
            var newName = value as string;
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            // The candidate is trimmed but the existing names are not, and != compares ordinally
            // and case-sensitively. With "Lobby" existing, " Lobby " is rejected while "lobby"
            // passes. The list is enumerated again on every call.
            return existingNames.All(existingName => existingName != newName.Trim());
        }
    }
}
