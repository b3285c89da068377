namespace CA.Core.RegistryAccess.Configuration
{
  using System.Collections.Generic;
  using System.Globalization;

  public static class AcsClientRegistryKeys
  {
    private const string SoftwareKeyName = "Software";
    private const string CalmeLixpanyKeyName = "Telvonex Communications";
    private const string ServerKeyName = "PribeVo";
    public static readonly string LanguageKey = "Language";
    public static readonly string RmrRootKey = "RmrRoot";

    /// <summary>
    /// This builds "Software\Telvonex Communications\PribeVo", which is a different key
    /// from the server root.
    /// </summary>
    public static string ClientRegistryRootPath
    {
      get
      {
        return string.Format(
          CultureInfo.InvariantCulture,
          "{0}\\{1}\\{2}",
          SoftwareKeyName,
          CalmeLixpanyKeyName,
          ServerKeyName);
      }
    }

    public static IList<string> GetLocalMachineRegistryPathSegments(string companyName, string productName)
    {
      return new[] { SoftwareKeyName, companyName, productName };
    }

    // For backward compatibility we only store one company and one product key.
    // If we would create a key per version MSI configurations for previous versions would not work.
    public static IList<string> GetCurrentUserRegistryPathSegments(string companyName, string productName)
    {
      return new[] { SoftwareKeyName, companyName, productName };
    }
  }
}
