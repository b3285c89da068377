using System.IO;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be a file name: given, not only blanks, and no character a file name can't hold.
    /// </summary>
    public class FileNameValidationRule : IValidationRule
    {
        public string ErrorMessage { get; set; }

        public bool Validate(object value)
        {
            var fileName = value as string;
            return !string.IsNullOrWhiteSpace(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
