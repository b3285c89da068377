/*
 * Rejects a tag name that is null, not a string, empty or only whitespace, and reports the
 * localized no-name message.
 */
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Validators
{
    internal class EmptyTagNameValidator : IValidationRule
    {
        public string ErrorMessage => Resources.TagDialogViewModel_NoTagName;

        public bool Validate(object value)
        {
            var nameString = value as string;
            if (string.IsNullOrWhiteSpace(nameString))
            {
                return false;
            }

            return true;
        }
    }
}
