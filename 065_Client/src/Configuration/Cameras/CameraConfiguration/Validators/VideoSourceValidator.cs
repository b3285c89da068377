/*
 * Checks that entered text is a video source number from 1 up to a limit read from a delegate.
 */
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Cameras.CameraConfiguration.Validators;

public class VideoSourceValidator : IValidationRule
{
    private readonly Func<int> max;

    public VideoSourceValidator(Func<int> max, string errorMessage)
    {
        if (max == null) throw new System.ArgumentNullException(nameof(max));

        this.max = max;
        ErrorMessage = errorMessage;
    }

    public string ErrorMessage
    {
        get;
        private set;
    }

    public bool Validate(object value)
    {
        // The value is expected as a string; a null value fails parsing.
        if (!int.TryParse((string)value, out int result))
        {
            return false;
        }

        // max is invoked on every validation, so the limit follows its current value. With max
        // returning 4, "4" passes while "0" and "5" fail.
        if (result < 1 || result > max.Invoke())
        {
            return false;
        }

        return true;
    }
}
