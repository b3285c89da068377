/*
 * Requires non-blank text, reporting the error message given at construction.
 */
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Cameras.CameraConfiguration.Validators;

public class TextValidator(string errorMessage) : IValidationRule
{
    public string ErrorMessage
    {
        get;
        private set;
    } = errorMessage;

    public bool Validate(object value)
    {
        // Null, non-string values, empty text and whitespace-only text all fail.
        return !string.IsNullOrWhiteSpace(value as string);
    }
}
