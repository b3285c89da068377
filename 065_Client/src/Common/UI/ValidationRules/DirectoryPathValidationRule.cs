using System.IO;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be a directory path: given, no character a path can't hold, and rooted when IsAbsolute is set.
    /// </summary>
    public class DirectoryPathValidationRule : IValidationRule
    {
        public DirectoryPathValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool IsAbsolute { get; set; }

        public bool Validate(object value)
        {
            var path = value as string;
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            return !IsAbsolute || Path.IsPathRooted(path);
        }
    }
}
