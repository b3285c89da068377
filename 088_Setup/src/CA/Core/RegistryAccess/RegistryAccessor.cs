namespace CA.Core.RegistryAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using CA.Core.RegistryAccess.Private;
    using CA.Core.Text.FormattingTools;
    using Microsoft.Win32;

    /// <summary>
    /// Provides a simple way of accessing a custom registry hive for reading and writing of both primitives and more complex data structures. 
    /// </summary>
  public class RegistryAccessor : IRegistryAccessor
  {
    private readonly IRegistryWrapper registryWrapper;
    private readonly IRegistryValueAddressParser addressParser;
    private readonly RegistryHive registryHive;
    private readonly RegistryView registryView;
    private readonly string registryRootPath;

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistryAccessor"/> class.
    /// </summary>
    /// <param name="registryHive">
    /// The registry hive.
    /// </param>
    /// <param name="registryView">
    /// The registry view.
    /// </param>
    /// <param name="registryRootPath">
    /// THe registry path.
    /// </param>
    public RegistryAccessor(RegistryHive registryHive, RegistryView registryView, string registryRootPath)
      : this(new RegistryWrapper(), new RegistryValueAddressParser(), registryHive, registryView, registryRootPath)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistryAccessor" /> class.
    /// </summary>
    /// <param name="registryWrapper">
    /// Registry wrapper that abstracts away actual registry access.
    /// </param>
    /// <param name="addressParser">
    /// The registry Address Parser.
    /// </param>
    /// <param name="registryHive">
    /// The registry hive.
    /// </param>
    /// <param name="registryView">
    /// The registry view.
    /// </param>
    /// <param name="registryRootPath">
    /// The registry path.
    /// </param>
    public RegistryAccessor(IRegistryWrapper registryWrapper, IRegistryValueAddressParser addressParser, RegistryHive registryHive, RegistryView registryView, string registryRootPath)
    {
      this.registryWrapper = registryWrapper;
      this.addressParser = addressParser;
      this.registryHive = registryHive;
      this.registryView = registryView;
      this.registryRootPath = registryRootPath;
    }

    /// <summary>
    /// Gets a string from the given registry path or null if no such string object exists.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <returns>
    /// The string value if considered successful. Otherwise null.
    /// </returns>
    public string GetString(string valueAddress)
    {
      // A missing key and a missing value both come back as null here, so callers cannot tell them
      // apart.
      object registryValue = this.GetValue(valueAddress);
      string result = null;
      if (registryValue != null)
      {
        // The type must match exactly; an expandable or multi-string value is still a string, but
        // a binary value or a DWORD stored under this name throws.
        if (registryValue.GetType() != typeof(string))
        {
          throw new InvalidRegistryValueException(StringFormat.InvariantCulture("The value of {0} (type: {1}) is not of the expected type (string)", valueAddress, registryValue.GetType()));
        }
        
        result = (string)registryValue;
      }

      return result;
    }

    /// <summary>
    /// Gets a string from the given registry path or the provided default value if no such string object exists.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="defaultValue">The value to return if the value is not in the registry or not of the expected type.</param>
    /// <returns>
    /// The string value if considered successful. Otherwise defaultValue.
    /// </returns>
    public string GetString(string valueAddress, string defaultValue)
    {
      try
      {
        return this.GetString(valueAddress) ?? defaultValue;
      }
      catch (InvalidRegistryValueException)
      {
        // The value is read a second time only for the log message, so a registry change in
        // between can log a different value than the one that failed.
        Log.Warn(
          "Unable to parse {0}\\{1} value '{2}' as a string. Using default: {3}",
          this.registryRootPath,
          valueAddress,
          this.GetValue(valueAddress),
          defaultValue);
        return defaultValue;
      }
    }

    /// <summary>
    /// Gets an integer value from the given registry path or null if no such value exists.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <returns>
    /// The integer value if present, otherwise null.
    /// </returns>
    public int? GetInteger(string valueAddress)
    {
      object registryValue = this.GetValue(valueAddress);
      int? value = null;
      if (registryValue != null)
      {
        // A DWORD value comes back as int, but a QWORD comes back as long and fails this check
        // even when it is small.
        if (registryValue.GetType() != typeof(int))
        {
          throw new InvalidRegistryValueException(StringFormat.InvariantCulture("The value of {0} (type: {1}) is not of the expected type (int)", valueAddress, registryValue.GetType()));
        }
        
        value = (int)registryValue;
      }

      return value;
    }

    /// <summary>
    /// Gets an integer value from the given registry path or the provided default value if no such value exists.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="defaultValue">The value to return if the value is not in the registry or not of the expected type.</param>
    /// <returns>
    /// The integer value if considered successful. Otherwise defaultValue.
    /// </returns>
    public int GetInteger(string valueAddress, int defaultValue)
    {
      try
      {
        // Only a type mismatch falls back to the default; access errors still escape as
        // RegistryAccessException.
        return this.GetInteger(valueAddress) ?? defaultValue;
      }
      catch (InvalidRegistryValueException)
      {
        Log.Warn(
          "Unable to parse {0}\\{1} value '{2}' as a integer. Using default: {3}",
          this.registryRootPath,
          valueAddress,
          this.GetValue(valueAddress),
          defaultValue);
        return defaultValue;
      }
    }

    /// <summary>
    /// Gets a boolean value from the given registry path or null if no such value exists.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <returns>
    /// Returns true if the value is 1, false if the value is 0 or null if no such value exists. Throws if value is not an integer with value 1 or 0.
    /// </returns>
    /// <exception cref="InvalidRegistryValueException">Value is not and integer with value 0 or 1.</exception>
    public bool? GetBoolean(string valueAddress)
    {
      var integerValue = this.GetInteger(valueAddress);
      bool? booleanValue = null;
      if (integerValue != null)
      {
        // Any value other than 0 or 1 throws, so a DWORD of 2 is rejected and never read as true.
        switch (integerValue.Value)
        {
          case 0:
            booleanValue = false;
            break;
          case 1:
            booleanValue = true;
            break;
          default:
            throw new InvalidRegistryValueException(StringFormat.InvariantCulture("The value of {0} is {1}. A boolean value only supports 0 or 1", valueAddress, integerValue.Value));
        }
      }

      return booleanValue;
    }

    /// <summary>
    /// Gets a boolean value from the given registry path or the provided default value if something is wrong with the value in registry.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="defaultValue">The value to return if the value is not in the registry or not of the expected type.</param>
    /// <returns>
    /// Returns true if the value is 1, false if the value is 0, otherwise defaultValue.
    /// </returns>
    public bool GetBoolean(string valueAddress, bool defaultValue)
    {
      try
      {
        // A wrong integer such as 2 and a wrong type both end in the catch and give the default.
        return this.GetBoolean(valueAddress) ?? defaultValue;
      }
      catch (InvalidRegistryValueException)
      {
        Log.Warn(
          "Unable to parse {0}\\{1} value '{2}' as a boolean. Using default: {3}",
          this.registryRootPath,
          valueAddress,
          this.GetValue(valueAddress),
          defaultValue);
        return defaultValue;
      }
    }

    /// <summary>
    /// Sets a string value at the given path, ensuring its creation if needed.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="value">String value to set</param>
    public void Set(string valueAddress, string value)
    {
      if (string.IsNullOrEmpty(valueAddress))
      {
        // Null and empty addresses are both rejected here, so the empty-name check in the parser
        // is never reached through this overload.
        throw new ArgumentNullException("valueAddress");
      }

      Parameter.RequiresNotNull(value);
      this.Set(valueAddress, value, RegistryValueKind.String);
    }

    /// <summary>
    /// Sets a protected string value at the given path, ensuring its creation if needed.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="value">String value to set</param>
    public void SetProtected(string valueAddress, string value)
    {
      // This overload also rejects whitespace-only addresses, which the plain string overload lets
      // through to the parser.
      if (string.IsNullOrWhiteSpace(valueAddress))
      {
        throw new ArgumentNullException(nameof(valueAddress));
      }

      Parameter.RequiresNotNull(value);
      this.Set(valueAddress, value, RegistryValueKind.String, isProtectedKey: true);
    }

    /// <summary>
    /// Sets an integer at the given path, ensuring its creation if needed.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="value">Integer value to set</param>
    public void Set(string valueAddress, int value)
    {
      if (string.IsNullOrEmpty(valueAddress))
      {
        throw new ArgumentNullException("valueAddress");
      }

      this.Set(valueAddress, value, RegistryValueKind.DWord);
    }

    /// <summary>
    /// Sets a boolean at the given path, ensuring its creation if needed. Internally the bool is converted to an integer with the value 0 or 1.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="value">Boolean value to set</param>
    public void Set(string valueAddress, bool value)
    {
      if (string.IsNullOrEmpty(valueAddress))
      {
        throw new ArgumentNullException("valueAddress");
      }

      // Stored as DWORD 0 or 1 so that GetBoolean can read it back; any other integer would make
      // GetBoolean throw.
      int intValue = value ? 1 : 0;
      this.Set(valueAddress, intValue, RegistryValueKind.DWord);
    }

    /// <summary>
    /// Gets the complete tree of values and subvalues below this key.
    /// </summary>
    /// <returns>An dictionary of the complete value tree.</returns>
    public IDictionary<string, object> GetAllSubValues()
    {
      Dictionary<string, object> result = new Dictionary<string, object>();
      // An empty relative path makes the walk start at the root key itself.
      this.RecursiveBuildValueTree(string.Empty, result);
      return result;
    }

    /// <summary>
    /// Adds the content of the given dictionary to the registry path. All keys in the dictionary are relative this path.
    /// </summary>
    /// <param name="values">The values to add.</param>
    public void Set(IDictionary<string, object> values)
    {
      foreach (var value in values)
      {
        // With Unknown as the kind, the registry infers the type from the runtime type of each
        // value, and a null value throws before anything is written for that entry.
        this.Set(value.Key, value.Value, RegistryValueKind.Unknown);
      }
    }

    /// <summary>
    /// Method that checks if a sub key exists at the provided path. Please note that the path is relative to the root path.
    /// </summary>
    /// <param name="subKeyPath">The full path to the requested sub key.</param>
    /// <returns>True if the subkey exist, otherwise false.</returns>
    public bool SubKeyExists(string subKeyPath)
    {
      if (!string.IsNullOrEmpty(subKeyPath))
      {
        // The separator is added only for a non-empty subpath, so an empty or null subpath tests
        // whether the root key itself exists.
        subKeyPath = @"\" + subKeyPath;
      }

      string fullSubKeyPath = registryRootPath + subKeyPath;
      // The key is opened read-only because this method only checks for existence.
      IRegistryKeyWrapper key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, fullSubKeyPath, false);
      if (key == null)
      {
        return false;
      }
      
      key.Dispose();
      return true;
    }

    /// <summary>
    /// Rename a key by copying it to a new subkey and delete the old one.
    /// </summary>
    /// <param name="subKeyName">Existing subkey name.</param>
    /// <param name="newSubKeyName">The new requested name for the requested subkey.</param>
    public void RenameSubKey(string subKeyName, string newSubKeyName)
    {
      // The copy comes first so that the old tree is deleted only after the copy has finished; if
      // the copy throws, the old key stays in place.
      this.CopyKey(subKeyName, newSubKeyName);
      using (var key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, this.registryRootPath, true))
      {
        // A missing source is ignored here, but CopyKey has already used the source key by this
        // point.
        key.DeleteSubKeyTree(subKeyName, throwOnMissingSubKey: false);
      }
    }

    /// <summary>
    /// Deletes this root key with all the sub keys and values and sub values.
    /// </summary>
    /// <exception cref="ArgumentException">Cannot delete a root folder.</exception>
    public void DeleteRootKey()
    {
      // A root path with no separator, such as "Software", is refused so that a whole top-level
      // key is never deleted.
      if (!this.registryRootPath.Contains('\\', StringComparison.Ordinal))
      {
        throw new ArgumentException("Cannot delete a root folder.");
      }

      // Parse splits off the last segment, so for "Software\A\B" the key "Software\A" is opened
      // and "B" is deleted under it.
      RegistryValueAddress valueAddress = this.addressParser.Parse(string.Empty, this.registryRootPath);
      using (var key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, valueAddress.ValuePath, true))
      {
        // If the parent key is missing, there is nothing to delete and the method returns quietly.
        if (key == null)
        {
          return;
        }
        
        key.DeleteSubKeyTree(valueAddress.ValueName, false);
      }
    }

    /// <summary>
    /// Deletes the given value.
    /// </summary>
    /// <param name="valueAddress">valueAddress path</param>
    public void DeleteValue(string valueAddress)
    {
      RegistryValueAddress parsedValueAddress = this.ParseValueAddress(valueAddress);

      try
      {
        using (IRegistryKeyWrapper key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, parsedValueAddress.ValuePath, true))
        {
          if (key == null)
          {
            return;
          }
          
          // false means a missing value is ignored, so deleting something that is already gone is
          // not an error.
          key.DeleteValue(parsedValueAddress.ValueName, false);
        }
      }
      catch (UnauthorizedAccessException e)
      {
        string message = StringFormat.InvariantCulture("Access denied for: {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
      catch (System.Security.SecurityException e)
      {
        string message = StringFormat.InvariantCulture("Permission denied to get the value {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
    }

    /// <summary>
    /// Checks if this registry path has any content. Values, sub values and/or sub keys.
    /// </summary>
    /// <returns>
    /// True if the key exists and has no values and no sub keys, otherwise false.
    /// </returns>
    public bool IsEmpty()
    {
      using (IRegistryKeyWrapper key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, this.registryRootPath, false))
      {
        if (key == null)
        {
          // A key that does not exist counts as not empty, so false here cannot be read as
          // "nothing stored".
          return false;
        }
        
        bool hasSubKeys = key.GetSubKeys().Any();
        bool hasValues = key.GetValueNames().Any();
        return !hasSubKeys && !hasValues;
      }
    }

    /// <summary>
    /// Gets the value of a registry path.
    /// </summary>
    /// <param name="valueAddress">
    /// value path
    /// </param>
    /// <returns>
    /// The value of a registry path.
    /// </returns>
    private object GetValue(string valueAddress)
    {
      RegistryValueAddress parsedValueAddress = this.ParseValueAddress(valueAddress);
      try
      {
        using (IRegistryKeyWrapper key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, parsedValueAddress.ValuePath, false))
        {
          if (key == null)
          {
            return null;
          }
          
          return key.GetValue(parsedValueAddress.ValueName);
        }
      }
      catch (System.Security.SecurityException e)
      {
        string message = StringFormat.InvariantCulture("Permission denied to get the value {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
      catch (System.IO.IOException e)
      {
        // IOException is reported as a value marked for deletion; this wording is kept whatever
        // the underlying cause was.
        string message = StringFormat.InvariantCulture("Value marked for deletion: {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
      catch (UnauthorizedAccessException e)
      {
        string message = StringFormat.InvariantCulture("Access denied for: {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
    }

    /// <summary>
    /// Sets a registry value under a given value and name.
    /// </summary>
    /// <param name="valueAddress">value path</param>
    /// <param name="value">Registry value</param>
    /// <param name="valueKind">Kind of registry value</param>
    /// <param name="isProtectedKey">Whether the key is created as a protected key.</param>
    private void Set(string valueAddress, object value, RegistryValueKind valueKind, bool isProtectedKey = false)
    {
      // Checked again here because the dictionary overload of Set skips the public overloads' null
      // checks.
      Parameter.RequiresNotNull(value);
      RegistryValueAddress parsedValueAddress = this.ParseValueAddress(valueAddress);
      try
      {
        if (isProtectedKey)
        {
          // The protected path creates its key through CreateProtectedRegistryKey, and the value
          // is then written with the kind that was passed in.
          using (IRegistryKeyWrapper key = this.registryWrapper.CreateProtectedRegistryKey(this.registryHive, this.registryView, parsedValueAddress.ValuePath))
          {
            key.SetValue(parsedValueAddress.ValueName, value, valueKind);
          }
        }
        else
        {
          using (IRegistryKeyWrapper key = this.registryWrapper.CreateRegistryKey(this.registryHive, this.registryView, parsedValueAddress.ValuePath))
          {
            key.SetValue(parsedValueAddress.ValueName, value, valueKind);
          }
        }
      }
      catch (UnauthorizedAccessException e)
      {
        string message = StringFormat.InvariantCulture("Access denied for: {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
      catch (System.Security.SecurityException e)
      {
        string message = StringFormat.InvariantCulture("Permission denied to get the value {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
      catch (System.IO.IOException e)
      {
        string message = StringFormat.InvariantCulture("Could not create registry key: {0}  \\  {1}", this.registryRootPath, valueAddress);
        Log.Error(message);
        throw new RegistryAccessException(message, e);
      }
    }

    /// <summary>
    /// Recursive method that builds a dictionary of the complete sub key tree below the <see cref="registryRootPath"/>.
    /// </summary>
    /// <param name="path">The relative registry path.</param>
    /// <param name="result">Dictionary to add the registry values in.</param>
    private void RecursiveBuildValueTree(string path, IDictionary<string, object> result)
    {
      string pathToBuildTreeFrom = this.addressParser.Combine(this.registryRootPath, path);

      using (IRegistryKeyWrapper key = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, pathToBuildTreeFrom, false))
      {
        if (key == null)
        {
          return;
        }

        // The subkey names are read before the values are added, and the recursion happens only
        // after all values are added, so each key's values are listed before its subkeys.
        string[] subKeys = key.GetSubKeys();
        foreach (string subValue in key.GetValueNames())
        {
          string fullValuePath = this.addressParser.Combine(path, subValue);
          // Add throws on a duplicate path; the paths stay unique because value and subkey names
          // are combined under their own parent's path.
          result.Add(fullValuePath, key.GetValue(subValue));
        }

        foreach (var subKey in subKeys)
        {
          string newPath = this.addressParser.Combine(path, subKey);
          this.RecursiveBuildValueTree(newPath, result);
        }
      }
    }

    /// <summary>
    /// Parses a value address relative to a registry root path.
    /// </summary>
    /// <param name="valueAddress">The value address.</param>
    /// <returns>
    /// The <see cref="RegistryValueAddress"/>.
    /// </returns>
    private RegistryValueAddress ParseValueAddress(string valueAddress)
    {
      return this.addressParser.Parse(this.registryRootPath, valueAddress);
    }

    private void CopyKey(string fromKeyName, string toKeyName)
    {
      var fromKeyPath = this.addressParser.Combine(this.registryRootPath, fromKeyName);
      var toKeyPath = this.addressParser.Combine(this.registryRootPath, toKeyName);

      // Both paths are combined with the root path, so the names are relative to the root and may
      // contain separators.
      RecurseCopyKey(fromKeyPath, toKeyPath);
    }

    private void RecurseCopyKey(string fromKeyPath, string toKeyPath)
    {
      // The target is created before the source is opened, so a missing source still leaves an
      // empty target key behind, and the null source then throws.
      using (var target = this.registryWrapper.CreateRegistryKey(this.registryHive, this.registryView, toKeyPath))
      using (var source = this.registryWrapper.OpenRegistryKey(this.registryHive, this.registryView, fromKeyPath, false))
      {
        foreach (var valueName in source.GetValueNames())
        {
          var value = source.GetValue(valueName);
          // The kind is read together with the value so the copy keeps its registry type instead
          // of having it inferred.
          var kind = source.GetValueKind(valueName);
          target.SetValue(valueName, value, kind);
        }

        // Every subkey is copied depth-first; if the copy fails partway, the values and keys
        // already copied stay in the target.
        foreach (var subKey in source.GetSubKeys())
        {
          var fromSubKeyPath = this.addressParser.Combine(fromKeyPath, subKey);
          var toSubKeyPath = this.addressParser.Combine(toKeyPath, subKey);
          this.RecurseCopyKey(fromSubKeyPath, toSubKeyPath);
        }
      }
    }
  }
}
