namespace CA.Core.RegistryAccess.Private
{
  using System;
  using Microsoft.Win32;

  /// <summary>
  /// Wrapper around the <see cref="RegistryKey"/> class.
  /// </summary>
  internal sealed class RegistryKeyWrapper : IRegistryKeyWrapper, IDisposable
  {
    private readonly RegistryKey wrappedRegistryKey;

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistryKeyWrapper"/> class. 
    /// </summary>
    /// <param name="wrappedRegistryKey">The registry key to wrap.</param>
    public RegistryKeyWrapper(RegistryKey wrappedRegistryKey)
    {
      this.wrappedRegistryKey = wrappedRegistryKey;
    }

    /// <summary>
    /// Gets the full path to this <see cref="RegistryKey"/> object.
    /// </summary>
    public string Name
    {
      get
      {
        return this.wrappedRegistryKey.Name;
      }
    }

    /// <summary>
    /// Gets the value for the given key name.
    /// </summary>
    /// <param name="keyName">The value name.</param>
    /// <returns>The value, or null if it does not exist.</returns>
    public object GetValue(string keyName)
    {
      // When the value is missing, RegistryKey.GetValue returns null, and the accessor reads that
      // null as "not present".
      return this.wrappedRegistryKey.GetValue(keyName);
    }

    /// <summary>
    /// Gets the value kind for the given key.
    /// </summary>
    /// <param name="keyName">The value name.</param>
    /// <returns>The registry data type of the value.</returns>
    public RegistryValueKind GetValueKind(string keyName)
    {
      // RegistryKey.GetValueKind throws when the value does not exist, unlike GetValue.
      return this.wrappedRegistryKey.GetValueKind(keyName);
    }

    /// <summary>
    /// Gets the names of this key's sub keys.
    /// </summary>
    /// <returns>An array of strings containing the names of the sub keys.</returns>
    public string[] GetSubKeys()
    {
      return this.wrappedRegistryKey.GetSubKeyNames();
    }

    /// <summary>
    /// Returns all value names for this registry key.
    /// </summary>
    /// <returns>An array of the value names.</returns>
    public string[] GetValueNames()
    {
      return this.wrappedRegistryKey.GetValueNames();
    }

    /// <summary>
    /// Sets the value for the given key name.
    /// </summary>
    /// <param name="keyName">The value name.</param>
    /// <param name="value">The data to store.</param>
    /// <param name="valueKind">The registry data type.</param>
    public void SetValue(string keyName, object value, RegistryValueKind valueKind)
    {
      this.wrappedRegistryKey.SetValue(keyName, value, valueKind);
    }

    /// <summary>
    /// Deletes a sub key and all its sub keys and values.
    /// </summary>
    /// <param name="subKeyName">The sub key to delete.</param>
    /// <param name="throwOnMissingSubKey">Whether to throw if the sub key does not exist.</param>
    public void DeleteSubKeyTree(string subKeyName, bool throwOnMissingSubKey)
    {
      this.wrappedRegistryKey.DeleteSubKeyTree(subKeyName, throwOnMissingSubKey);
    }

    /// <summary>
    /// Deletes the specified value from this key.
    /// </summary>
    /// <param name="valueName">The value to delete.</param>
    /// <param name="throwOnMissingSubKey">Whether to throw if the value does not exist.</param>
    public void DeleteValue(string valueName, bool throwOnMissingSubKey)
    {
      this.wrappedRegistryKey.DeleteValue(valueName, throwOnMissingSubKey);
    }

    /// <summary>
    /// Opens a sub key.
    /// </summary>
    /// <param name="name">The name of the sub key.</param>
    /// <returns>A wrapper around the opened sub key.</returns>
    public IRegistryKeyWrapper OpenSubKey(string name)
    {
      // RegistryKey.OpenSubKey returns null for a missing key, and that null is passed on
      // to the caller.
      RegistryKey subKey = this.wrappedRegistryKey.OpenSubKey(name);
      return subKey == null ? null : new RegistryKeyWrapper(subKey);
    }

    /// <summary>
    /// Closes this key and flushes it to disk if the contents have been modified.
    /// </summary>
    public void Dispose()
    {
      // Disposing also closes the native handle, so the wrapper must not be used afterwards.
      this.wrappedRegistryKey.Dispose();
    }
  }
}
