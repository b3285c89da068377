using System.Collections.Immutable;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace NatsAdmin.AppConfiguration;

/// <summary>
/// This reads the configuration keys from the registry.
/// </summary>
public class RegistryConfigurationProvider : ConfigurationProvider
{
	/// <summary>
	/// Registry hive which contains our configuration values.
	/// </summary>
	public RegistryHive RegistryHive { get; }

	/// <summary>
	/// Root path at which the configuration values are stored, relative to the provider's registry hive.
	/// Do not include the registry key prefix (like "HKLM:") here.
	/// </summary>
	public string RootPath { get; }

	/// <summary>
	/// Prefix for the configuration keys that are loaded from the registry.
	/// </summary>
	public string KeyPrefix { get; }

	public RegistryConfigurationProvider(RegistryHive registryHive, string rootPath, string keyPrefix)
	{
		RegistryHive = registryHive;
		RootPath = rootPath;
		KeyPrefix = keyPrefix;
	}

	/// <summary>
	/// Rebuilds Data from scratch on every load, so values deleted from the registry disappear on
	/// reload. The sorted dictionary ignores case, as configuration keys do.
	/// </summary>
	public override void Load()
	{
		Data.Clear();
		// Every key starts with KeyPrefix: value V under subkey S of the root becomes
		// "KeyPrefix:S:V".
		var prefixesAndOptions = ImmutableList<string>.Empty.Add(KeyPrefix);
		var dictionary = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		using var baseKey = GetBaseKey(RegistryHive, RootPath);
		ReadAllKeysAndValuesBelowSpecifiedKey(baseKey, prefixesAndOptions, dictionary);
		foreach (var kvp in dictionary)
		{
			Data[kvp.Key] = kvp.Value;
		}
	}

	private static RegistryKey GetBaseKey(RegistryHive registryHive, string basePath)
	{
		var registryKey = registryHive switch
		{
			RegistryHive.ClassesRoot => Registry.ClassesRoot,
			RegistryHive.CurrentConfig => Registry.CurrentConfig,
			RegistryHive.CurrentUser => Registry.CurrentUser,
			RegistryHive.LocalMachine => Registry.LocalMachine,
			RegistryHive.PerformanceData => Registry.PerformanceData,
			RegistryHive.Users => Registry.Users,
			_ => throw new InvalidOperationException($"Unexpected registry hive {registryHive}.")
		};
		// A missing root key throws rather than giving empty configuration, so start-up fails.
		// OpenSubKey opens the key read-only.
		return registryKey.OpenSubKey(basePath) ?? throw new InvalidOperationException($"Failed to read registry key {registryHive}:{basePath}");
	}

	/// <summary>
	/// Iterate through the full tree of values and subkeys below the specified start registry key. (Registry "folder").
	/// </summary>
	/// <param name="key"></param>
	/// <param name="pathToKey"></param>
	/// <param name="keysAndValues"></param>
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
		catch (Exception ex) when (ex is System.Security.SecurityException or UnauthorizedAccessException)
		{
			// Keys that cannot be read are skipped silently, and their values are simply absent
			// from configuration.
			return;
		}

		foreach (var valueName in valueNames)
		{
			var defaultKeyValueName = string.Empty;
			// The unnamed default value maps to the key's own path. A parent value "S" and the
			// default value of subkey "S" both give "KeyPrefix:S", and Add then throws, failing
			// the load.
			var configurationKey = ConfigurationPath.Combine(valueName == defaultKeyValueName ? pathToKey : pathToKey.Add(valueName));
			string? valueAsString;

			try
			{
				// DWORD and QWORD values become decimal text. Expandable strings come back with
				// their environment variables expanded.
				valueAsString = key.GetValue(valueName)?.ToString();
			}
			catch (Exception ex) when (ex is System.Security.SecurityException or UnauthorizedAccessException)
			{
				continue;
			}

			if (valueAsString is not null)
			{
				keysAndValues.Add(configurationKey, valueAsString);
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
		catch (Exception ex) when (ex is System.Security.SecurityException or UnauthorizedAccessException)
		{
			return;
		}

		foreach (var subKeyName in subKeyNames)
		{
			RegistryKey? subKey;
			try
			{
				// Only SecurityException skips a subkey. A null from OpenSubKey throws and aborts
				// the whole load.
				subKey = key.OpenSubKey(subKeyName) ?? throw new InvalidOperationException("Failed to open sub key " + subKeyName + ".");
			}
			catch (Exception ex) when (ex is System.Security.SecurityException)
			{
				continue;
			}
			try
			{
				ReadAllKeysAndValuesBelowSpecifiedKey(subKey, pathToKey.Add(subKeyName), keysAndValues); // Recursive call
			}
			finally
			{
				// Each subkey handle is released before the next sibling is opened. The root key
				// is disposed by Load.
				subKey.Dispose();
			}
		}
	}
}
