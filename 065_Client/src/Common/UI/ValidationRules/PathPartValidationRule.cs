using System.IO;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be usable as one part of a path (a folder or file name): no character a file name can't hold. No text
    /// passes (the not-empty rules check that).
    /// </summary>
    public class PathPartValidationRule : IValidationRule
    {
        public PathPartValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }

        public bool Validate(object value)
        {
            var text = value as string;
            return string.IsNullOrEmpty(text) || text.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
