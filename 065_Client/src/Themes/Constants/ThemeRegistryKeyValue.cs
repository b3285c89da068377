namespace Client.Themes.Constants;

/// <summary>
/// These values are stored in the registry to remember the theme. The key value pair defines whether the client uses a system theme.
/// A change in these values can destroy the user theme preference. Please make sure to migrate the registry accordingly.
/// </summary>
public static class ThemeRegistryKeyValue
{
    public const string System = "System";

    public const string YellowLight = "Light";

    public const string YellowDark = "Dark";
}
