/*
 * Validation rule rejecting a tag name that is null, not a string, empty or only whitespace.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.Tags.Validators
{
    internal class EmptyTagNameValidator : IValidationRule
    {
        public string ErrorMessage => Resources.TagDialogViewModel_NoTagName;

        public bool Validate(object? value)
        {
            if (string.IsNullOrWhiteSpace(value as string))
            {
                return false;
            }

            return true;
        }
    }
}
