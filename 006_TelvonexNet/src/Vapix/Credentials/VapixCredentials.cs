using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.Net.Vapix.Credentials
{
  /// <summary>
  /// Vapix application management credentials
  /// </summary>
  public static class VapixCredentials
  {
    public static readonly string DefaultAdminUser = "root";
    public static readonly string DefaultPassword = "pass";

    /// <summary>
    /// Determines whether the specified string is a valid Vapix password 
    /// </summary>
    /// <param name="password">Vapix password string</param>
    /// <param name="maxPasswordLength">Valid maximum password length</param>
    /// <returns><c>true</c> if <paramref name="password"/> is a valid Vapix password; otherwise, <c>false</c></returns>
    public static bool IsValidPassword([NotNull] string password, int maxPasswordLength)
    {
      Parameter.RequiresNotNull(password);
      // A password must be non-empty and no longer than maxPasswordLength. A zero or negative
      // limit rejects every password.
      if (password.Length < 1 || password.Length > maxPasswordLength)
      {
        return false;
      }

      foreach (var c in password)
      {
        // Only printable ASCII from space (32) to tilde (126) is allowed; control characters and
        // non-ASCII characters are rejected.
        if (c < 32 || c > 126)
        {
          return false;
        }
      }

      return true;
    }
  }
}
