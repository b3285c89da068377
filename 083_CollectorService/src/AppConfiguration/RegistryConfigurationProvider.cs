using System.Collections.Immutable;
using System.Security;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace CollectorService.AppConfiguration;

/// <summary>
/// Exposes every value below a registry key as configuration, using subkey names as path segments
/// below KeyPrefix.
/// </summary>
public class RegistryConfigurationProvider : ConfigurationProvider
{
    public RegistryHive RegistryHive { get; }
    public string RootPath { get; }
    public string KeyPrefix { get; }
    public bool IsOptionalRootPath { get; }

    public RegistryConfigurationProvider(RegistryHive registryHive, string rootPath, string keyPrefix, bool isOptionalRootPath = false)
    {
        RegistryHive = registryHive;
        RootPath = rootPath;
        KeyPrefix = keyPrefix;
        IsOptionalRootPath = isOptionalRootPath;
    }

    // Load configuration data from the Registry.
    public override void Load()
    {
        // Clearing first keeps a reload from keeping values that were removed from the registry.
        Data.Clear();
        var initialPathToKey = ImmutableList<string>.Empty.Add(KeyPrefix); // The ConfigurationPath.Combine method mandates an ImmutableList at the time of writing this, but is declared as IEnumerable<string> so this literal collection type is not known a compile-time otherwise
        // Keys differing only in case map to the same entry, so a duplicate path throws on Add
        // instead of silently overwriting.
        IDictionary<string, string> keysAndValues = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase); //For matching the behavior of the old .NET Framework code, and because it's easier to debug in the event of problems, prefer a sorted dictionary in case to make verification of behavior easier

        using var baseKeyOrNull = GetBaseKey(RegistryHive, RootPath, IsOptionalRootPath);
        if (baseKeyOrNull == null)
        {
            return; //Nothing to read, and we know this is allowed since we checked if the root path was optional 
        }

        ReadAllKeysAndValuesBelowSpecifiedKey(baseKeyOrNull, initialPathToKey, keysAndValues);

        foreach (var keyValuePair in keysAndValues)  // Populate the out-of-the-box configuration with all of the keys and values from the previous code, otherwise we break any clients expecting them to be there
        {
            Data.Add(keyValuePair);
        }
    }

    /// <summary>
    /// Returns null only when the path is optional and missing; a required missing path throws.
    /// </summary>
    private static RegistryKey? GetBaseKey(RegistryHive hiveForBase, string basePath, bool isBasePathOptional)
    {
        var hive = hiveForBase switch
        {
            RegistryHive.ClassesRoot => Registry.ClassesRoot,
            RegistryHive.CurrentConfig => Registry.CurrentConfig,
            RegistryHive.CurrentUser => Registry.CurrentUser,
            RegistryHive.LocalMachine => Registry.LocalMachine,
            RegistryHive.PerformanceData => Registry.PerformanceData,
            RegistryHive.Users => Registry.Users,
            _ => throw new InvalidOperationException($"Unexpected registry hive {hiveForBase}.")
        };

        // The key is opened read-only, and the caller owns and disposes it.
        var baseKey = hive.OpenSubKey(basePath);

        if (isBasePathOptional == false && baseKey == null)
        {
            throw new InvalidOperationException($"Failed to read registry key {hiveForBase}:{basePath}");
        }

        return baseKey;
    }

    /// <summary>
    /// Values of a key are read before its subkeys, so a clash between a value and a subkey's
    /// default value throws on the second one.
    /// </summary>
    private static void ReadAllKeysAndValuesBelowSpecifiedKey(RegistryKey key, ImmutableList<string> pathToKey, IDictionary<string, string> keysAndValues)
    {
        ReadValuesForKey(key, pathToKey, keysAndValues);
        ReadValuesBelowKey(key, pathToKey, keysAndValues);
    }

    private static void ReadValuesForKey(RegistryKey key, ImmutableList<string> pathToKey, IDictionary<string, string> keysAndValues)
    {
        IEnumerable<string> valueNames;

        try
        {
            valueNames = key.GetValueNames();
        }
        catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
        {
            return; //We can't access this key, and none of the child keys should ever mapped to a .NET configuration setting, so we can skip the rest of it
        }
 
        foreach (var valueName in valueNames)
        {
            var defaultValueIndicator = string.Empty;

            // A value named "Enabled" under subkey "A" becomes "FeatureToggles:A:Enabled", while
            // the unnamed default value of "A" becomes "FeatureToggles:A".
            var keyValuePath = ConfigurationPath.Combine(valueName == defaultValueIndicator ? 
                pathToKey :  // If there's a default key it doesn't have the name within the path for itself
                pathToKey.Add(valueName)); //Otherwise we need to add the name as the very last step within the .NET path

            string? value;

            try
            {
                // Non-string values are turned into text with ToString, so a DWORD of 1 becomes
                // "1".
                value = key.GetValue(valueName)?.ToString(); 
            }
            catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
            {
                continue; //We can't access this specific value so we can skip it
            }
 
            if (value != null)
            {
                keysAndValues.Add(keyValuePath, value);
            }
        }
    }

    private static void ReadValuesBelowKey(RegistryKey key, ImmutableList<string> pathToKey, IDictionary<string, string> keysAndValues)
    {
        IEnumerable<string> subKeyNames;
        try
        {
            subKeyNames = key.GetSubKeyNames();
        }
        catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
        {
            return; //We can't access this key, and none of the child keys should ever mapped to a .NET configuration setting, so we can skip the rest of it
        }

        foreach (var subKeyName in subKeyNames)
        {
            RegistryKey subKey;
            try
            {
                // A subkey removed between listing and opening throws here and is not skipped.
                subKey = key.OpenSubKey(subKeyName) ?? throw new InvalidOperationException($"Failed to open sub key {subKeyName}.");
            }
            catch (Exception e) when (e is SecurityException)
            {
                continue; //We can't access this key, so we can skip it, continue to the next one
            }

            // The finally disposes each subkey even when reading below it throws.
            try
            {
                ReadAllKeysAndValuesBelowSpecifiedKey(subKey, pathToKey.Add(subKeyName), keysAndValues);
            }
            finally
            {
                subKey.Dispose();
            }
        }
    }
}
