/*
 * Validation attribute that accepts only a DateTime that is neither the default value nor more
 * than ten minutes past the current UTC time. Each failed check sets ErrorMessage before returning
 * false.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Vehicle.Data.Common.DataValidation;

public class NotFutureOrDefaultDateTimeAttribute : ValidationAttribute
{
    public override bool IsValid(object value)
    {
        DateTime date;

        if (value is DateTime)
            date = (DateTime)value;
        else
        {
            ErrorMessage = "Date and time must be set.";
            return false;
        }

        if (date == default)
        {
            ErrorMessage = "Date and time must be set.";
            return false;
        }

        // Values up to ten minutes ahead still pass: at 12:00 UTC, 12:09 passes and 12:11 fails.
        var threshold = DateTime.UtcNow + TimeSpan.FromMinutes(10);

        if (date > threshold)
        {
            ErrorMessage = $"Date and time cannot be in the future. Event time stamp: {date:o}, Current time: {threshold:o}";
            return false;
        }

        return true;
    }
}
