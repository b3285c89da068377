namespace CA.Core.RegistryAccess
{
  /// <summary>
  /// A record describing a relative registry value address.
  /// </summary>
  public class RegistryValueAddress
  {
    /// <summary>
    /// ValuePath is the full key path including the root, and ValueName is the last segment only.
    /// </summary>
    public RegistryValueAddress(string valuePath, string valueName)
    {
      this.ValuePath = valuePath;
      this.ValueName = valueName;
    }

    public string ValuePath { get; private set; }
    public string ValueName { get; private set; }
  }
}
