namespace Client.Themes.Constants;

/// <summary>
/// These values are sent to websites as query parameters to be able to apply a custom theme in iframe
/// </summary>
public static class WebPageThemeNames
{
    public const string Light = "light";
    public const string Dark = "dark";
}
