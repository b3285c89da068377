/*
 * Initializes the start theme from an assembly name, sets a theme by string, reads the stored
 * theme and lists the available themes.
 */
using System.Collections.Generic;

namespace Client.Themes;

public interface IThemeSwitchService
{
    void InitializeStartTheme(string currentAssemblyName);

    void SetTheme(string theme);

    string GetThemeFromRegistry();

    IReadOnlyList<IThemeBase> GetThemes();
}
