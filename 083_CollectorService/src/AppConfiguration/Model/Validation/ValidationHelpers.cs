using System.Runtime.CompilerServices;

namespace CollectorService.AppConfiguration.Model.Validation;

using System.Diagnostics.CodeAnalysis;

/// <summary>Method class with static methods used when validating the model classes for configuration.</summary>
internal static class ValidationHelpers
{
    /// <summary>Validates a string has an actual value and is not NULL or an empty string.</summary>
    /// <param name="stringToValidate">The value of the string property being validated.</param>
    /// <param name="nameOfProperty">The name of the string property is automatically captured when using the method.</param>
    /// <returns>An error message, or null when valid.</returns>
    public static string? ValidateNonEmptyString(string? stringToValidate, [CallerArgumentExpression("stringToValidate")] string nameOfProperty = "")
    {
        if (!string.IsNullOrEmpty(stringToValidate))
            return null;

        // The captured argument expression such as "options.Foo" is cut at the last dot, so the
        // message names only the property.
        return $"Expected {nameOfProperty.Split('.').LastOrDefault()} to be non-empty.";
    }

    /// <summary>Validates that a port number is a valid port number.</summary>
    /// <param name="portNumber">The value of the port-number property being validated.</param>
    /// <param name="nameOfProperty">The name of the port-number property is automatically captured when using the method.</param>
    /// <returns>An error message, or null when valid.</returns>
    public static string? ValidatePortNumber(int portNumber, [CallerArgumentExpression("portNumber")] string nameOfProperty = "")
    {
        // Zero and negatives are rejected as well as values above 65535, so the accepted range is
        // 1 to 65535.
        if (portNumber is <= 0 or > 65535)
            return $"Expected port number {nameOfProperty.Split('.').LastOrDefault()} to not have the invalid value {portNumber}.";

        return null;
    }

    /// <summary>Validates that a GUID is not empty (all zeroes).</summary>
    /// <param name="guidValue">The GUID-value of the property being validated.</param>
    /// <param name="nameOfProperty">The name of the GUID property is automatically captured when using the method.</param>
    /// <returns>An error message, or null when valid.</returns>
    public static string? ValidateNonEmptyGuid(Guid guidValue, [CallerArgumentExpression("guidValue")] string nameOfProperty = "")
    {
        // Only the all-zero GUID fails; a value missing from configuration binds to that default
        // and therefore fails too.
        if (guidValue != Guid.Empty)
            return null;

        return $"Expected GUID value {nameOfProperty.Split('.').LastOrDefault()} to not be an empty GUID with only zeros.";
    }

    /// <summary>Validates that the list is not empty.</summary>
    /// <param name="allowedMetricCategories">List being validated.</param>
    /// <returns>An error message, or null when valid.</returns>
    public static string? ValidateNonEmptyList(List<string> allowedMetricCategories)
    {
        // A null list is not handled here and depends on the behaviour of IsEmpty.
        if (!allowedMetricCategories.IsEmpty())
            return null;
        // The message does not name the list, unlike the other helpers.
        return $"The list is empty.";
    }

    /// <summary>Validates that the entries in the list categories start with 'otelcol_'.</summary>
    /// <param name="allowedMetricCategories">List being validated.</param>
    /// <returns>An error message, or null when valid.</returns>
    public static string? ValidateCorrectCategoryFormat(List<string> allowedMetricCategories)
    {
        // Returns on the first bad entry, so only one invalid category is reported per validation;
        // an empty list passes.
        foreach (string category in allowedMetricCategories)
        {
            // StartsWith with no comparison argument is culture-sensitive and case-sensitive, so
            // "OTELCOL_" fails.
            if (!category.StartsWith("otelcol_"))
                return $"The metric category {category} is invalid, it should start with 'otelcol_'.";
        }
        return null;
    }
}
