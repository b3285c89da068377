/*
 * Validation rule that accepts a tag name only when it is non-blank and its trimmed form differs
 * from every existing name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.Tags.Validators
{
    internal class NewTagNameValidator : IValidationRule
    {
        private readonly IEnumerable<string> existingNames;

        public NewTagNameValidator(IEnumerable<string> existingNames)
        {
            Parameter.RequiresNotNull(existingNames, nameof(existingNames));
            this.existingNames = existingNames;
        }

        public string ErrorMessage => Resources.TagNameDialogViewModel_NameError;

        public bool Validate(object? value)
        {
            string? newName = value as string;
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive, and existing names are not trimmed.
            // With "Lobby" existing, "Lobby " fails but "lobby" passes.
            return this.existingNames.All(existingName => existingName != newName.Trim());
        }
    }
}
