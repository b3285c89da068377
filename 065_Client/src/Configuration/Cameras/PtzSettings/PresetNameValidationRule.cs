/*
 * Validates a PTZ preset name both as a WPF binding rule and through IValidationRule, with both
 * paths going through the same Validate. A name fails when it is null, empty or whitespace, when
 * its UTF-8 byte count exceeds the camera's limit, when it contains any of : ~ " < >, or when it
 * starts or ends with whitespace. When the target firmware compares lower than
 * MaximumAffectedFirmwareVersion, the name is first passed through Format.EncodeFromUtf8ToUnicode.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;
using CA.Core;
using CA.Core.Text;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Client.Configuration.Cameras.PtzSettings;

public class PresetNameValidationRule : ValidationRule, IValidationRule
{
    private readonly int ptzPresetNameMaxLength;
    private readonly SoftwareVersion targetFirmwareVersion;

    private static readonly SoftwareVersion MaximumAffectedFirmwareVersion = new("5", "60", null, null, null);
    private static readonly SoftwareVersion OlderFirmwareVersionLessMemory = new("5", "00", null, null, null);

    public PresetNameValidationRule(string message, int ptzPresetNameMaxLength, SoftwareVersion? firmware = null)
    {
        ErrorMessage = message;
        this.ptzPresetNameMaxLength = ptzPresetNameMaxLength;
        targetFirmwareVersion = firmware;
    }

    public string ErrorMessage { get; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        string presetName = value as string;

        if (targetFirmwareVersion < MaximumAffectedFirmwareVersion)
        {
            presetName = Format.EncodeFromUtf8ToUnicode(presetName);
        }

        if (!IsValid(presetName))
        {
            return new ValidationResult(false, ErrorMessage);
        }
        return ValidationResult.ValidResult;
    }

    /// <summary>
    /// Reuses the WPF path with the current culture and keeps only the pass or fail result.
    /// </summary>
    public bool Validate(object value)
    {
        return Validate(value, CultureInfo.CurrentCulture).IsValid;
    }

    private bool IsValid(string presetName)
    {
        if (string.IsNullOrWhiteSpace(presetName))
        {
            return false;
        }

        // Max length
        bool validLength = Encoding.UTF8.GetByteCount(presetName) <= ptzPresetNameMaxLength;

        // Illegal chars
        bool hasIllegalChars = Regex.IsMatch(presetName, "[:~\"<>]");

        return validLength && !hasIllegalChars && !HasLeadingOrTrailingWhiteSpace(presetName);
    }

    private bool HasLeadingOrTrailingWhiteSpace(string value)
    {
        // empty strings cannot have leading/trailing whitespace
        if (value.Length == 0)
        {
            return false;
        }

        // Example: " a" and "a " fail, while "a b" passes.
        return char.IsWhiteSpace(value[0]) || char.IsWhiteSpace(value[value.Length - 1]);
    }
}
