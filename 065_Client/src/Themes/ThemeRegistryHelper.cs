using Telvonex.Core.Logging;
using Client.Common.ClientRegistry;
using CA.Core.RegistryAccess;

namespace Client.Themes;

/// <summary>
///     Helper to set/get theme to registry for use in application themes.
/// </summary>
public static class ThemeRegistryHelper
{
    /// <summary>
    ///     Set theme to registry.
    /// </summary>
    /// <param name="registryAccessor">How to access the registry.</param>
    /// <param name="registryKeyValue">The theme registry value that will set.</param>
    /// <returns>True if set to registry.</returns>
    public static bool TrySetThemeInRegistry(IClientRegistryAccessor registryAccessor, string registryKeyValue)
    {
        // Failure is only logged; callers carry on with the theme they chose.
        if (registryAccessor.TrySet(RegistryKeys.ThemeKeyName, registryKeyValue))
        {
            return true;
        }

        Log.Warn("Unable to set selected theme to registry");
        return false;
    }

    /// <summary>
    ///     Get theme from registry.
    /// </summary>
    /// <param name="registryAccessor">How to access the registry.</param>
    /// <param name="registryKeyValue">The theme registry value that is retrieved.</param>
    /// <param name="defaultRegistryKeyValue">Default registry key value.</param>
    /// <returns>True if retrieved from registry.</returns>
    public static bool TryGetThemeFromRegistry(IClientRegistryAccessor registryAccessor, out string registryKeyValue, string defaultRegistryKeyValue)
    {
        // The default is handed to the accessor; what registryKeyValue holds on failure depends on
        // that accessor.
        if (registryAccessor.TryGet(RegistryKeys.ThemeKeyName, out registryKeyValue, defaultRegistryKeyValue))
        {
            return true;
        }

        Log.Warn("Unable to get registry theme, selecting default theme");
        return false;
    }

    /// <summary>
    ///     Determines whether the currently logged in user wants to use light theme in user interface apps.
    /// </summary>
    /// <returns>True if the current user wants to use light theme in apps, otherwise false to indicate dark theme.</returns>
    public static bool UseLightThemeInApps(IRegistryAccessorFactory registryAccessorFactory)
    {
        // Per-user Windows setting for app light mode. A missing value counts as light.
        var registryAccessor = registryAccessorFactory.CreateCurrentUser("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize");
        return registryAccessor.GetBoolean("AppsUseLightTheme", true);
    }

    /// <summary>
    /// True for light, false for dark. "System" and any unrecognised value follow the Windows app
    /// setting; a failed read is not checked here.
    /// </summary>
    public static bool UseLightTheme(IClientRegistryAccessor registryAccessor,
        IRegistryAccessorFactory registryAccessorFactory, string defaultRegistryKeyValue)
    {
        TryGetThemeFromRegistry(registryAccessor, out var theme, defaultRegistryKeyValue);
        return theme switch
        {
            "Dark" => false,
            "Light" => true,
            "System" => UseLightThemeInApps(registryAccessorFactory),
            _ => UseLightThemeInApps(registryAccessorFactory)
        };
    }
}
