using System.Text.RegularExpressions;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Common.UI.Dialogs.Credentials.PasswordPolicy;

/// <summary>
/// Evaluates whether a password meets certain security policies.
/// </summary>
internal static class PasswordPolicyEvaluator
{
    /// <summary>
    /// Performs evaluation on the provided <paramref name="password"/> to determine which password policies it adheres to.
    /// </summary>
    /// <param name="password">The password to evaluate against password policies.</param>
    /// <returns>A <see cref="PasswordPolicies"/> instance indicating which password policies the provided
    /// <paramref name="password" /> adheres to.</returns>
    public static PasswordPolicies DetermineCompliance(string? password)
    {
        PasswordPolicies result = PasswordPolicies.None;

        if (string.IsNullOrEmpty(password))
        {
            return result;
        }

        // ECMAScript matching keeps [a-z], [A-Z] and [0-9] to ASCII, so letters such as é or
        // non-Latin digits count toward none of these classes.
        bool incLower = Regex.IsMatch(password, "[a-z]", RegexOptions.ECMAScript);
        bool incUpper = Regex.IsMatch(password, "[A-Z]", RegexOptions.ECMAScript);
        bool incDigit = Regex.IsMatch(password, "[0-9]", RegexOptions.ECMAScript);
        // With ECMAScript, \W is any character outside [a-zA-Z0-9_], so underscore is not special
        // while a space or an accented letter is.
        bool incSpecial = Regex.IsMatch(password, @"\W", RegexOptions.ECMAScript);
        bool minLength12 = password.Length >= 12;
        bool minLength15 = password.Length >= 15;
        // Complexity needs length 12 plus all four classes; "Abcdefghij1!" (12 characters)
        // qualifies, whereas a 15-character all-lowercase password yields MinimumLength15 only.
        bool requiredComplexityMet = minLength12 && incLower && incUpper && incDigit && incSpecial;
        
        // The length flag is independent of complexity, so a result can hold either flag, both, or
        // neither.
        if (minLength15)
        {
            result |= PasswordPolicies.MinimumLength15;
        }

        if (requiredComplexityMet)
        {
            result |= PasswordPolicies.MinimumComplexity;
        }

        return result;
    }
}
