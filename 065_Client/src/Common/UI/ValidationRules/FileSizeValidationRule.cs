using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A file chosen for upload (map image, alarm sound) must exist and be at most MaxFileSize megabytes.
    /// </summary>
    public class FileSizeValidationRule : ValidationRule
    {
        public string FileDoesNotExistMessage { get; set; }

        public string FileTooBigMessage { get; set; }

        /// <summary>
        /// In megabytes.
        /// </summary>
        public int MaxFileSize { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var fileName = value as string;
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return new ValidationResult(false, FileDoesNotExistMessage);
            }

            return new FileInfo(fileName).Length > MaxFileSize * 1024L * 1024L
                ? new ValidationResult(false, FileTooBigMessage)
                : ValidationResult.ValidResult;
        }
    }
}
