namespace CA.Core.RegistryAccess.Private
{
  using Telvonex.Core.Contracts;

  /// <summary>
  /// Address parser that deals with relative registry addresses. Knows about path division and root path and uses these to create an value address tuple (ValueName, ValuePath).
  /// </summary>
  internal sealed class RegistryValueAddressParser : IRegistryValueAddressParser
  {
    private static readonly char SubKeyDelimiter = '\\';

    /// <summary>
    /// Parses a value address based on a root path and a relative value name and returns a address that can be used directly in registry access methods.
    /// </summary>
    /// <param name="registryPath">
    /// The registry root path. Represents the root sub key.
    /// </param>
    /// <param name="valueName">
    /// A relative address (ex. VideoManager\\SensorRange\\Min).
    /// </param>
    /// <returns>
    /// A <see cref="RegistryValueAddress"/> instance with the parsed path.
    /// </returns>
    public RegistryValueAddress Parse(string registryPath, string valueName)
    {
      Parameter.RequiresNotNull(valueName);
      // For example, "A\B\Min" splits into ["A", "B", "Min"]; every segment but the last is
      // appended to the path.
      string[] valueElements = valueName.Split(RegistryValueAddressParser.SubKeyDelimiter);
      
      for (int i = 0; i < valueElements.Length - 1; i++)
      {
        registryPath = this.Combine(registryPath, valueElements[i]);
      }

      var retValue = valueElements[valueElements.Length - 1];
      // A trailing separator such as "A\" or an empty address leaves an empty name, which is
      // rejected so that the key's default value is never targeted by accident.
      if (retValue.Length == 0)
      {
        throw new RegistryKeyException("The parsed value name cannot be empty.");
      }

      return new RegistryValueAddress(registryPath, retValue);
    }

    /// <summary>
    /// Combines two registry path fragments.
    /// </summary>
    /// <param name="firstFragment">The first fragment.</param>
    /// <param name="secondFragment">The second fragment.</param>
    /// <returns>The complete path.</returns>
    public string Combine(string firstFragment, string secondFragment)
    {
      // An empty fragment adds no separator, so Combine("", "X") gives "X" and not "\X"; this
      // keeps recursion from the empty root path correct.
      if (string.IsNullOrEmpty(firstFragment))
      {
        return secondFragment;
      }

      if (string.IsNullOrEmpty(secondFragment))
      {
        return firstFragment;
      }

      return firstFragment + RegistryValueAddressParser.SubKeyDelimiter + secondFragment;
    }
  }
}
