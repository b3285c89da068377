namespace Client.Themes;

/// <summary>
/// Everything that is needed to display a custom theme.
/// </summary>
public interface IThemeBase
{
    string ThemeResources { get; }

    string RegistryKey { get; }

    string DisplayName { get; }

    string IconTemplate { get; }

    /// <summary>
    /// Sets the order in which themes are listed.
    /// </summary>
    ThemeOrder Order { get; }
}
