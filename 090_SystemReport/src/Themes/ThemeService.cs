/*
 * Sets up the application's WPF theme from a theme string. It picks a light or dark theme name,
 * registers both brush sets with the theme selector service, and loads the matching theme
 * dictionary from the application assembly. It then marks that theme as the selected one.
 * Application.Current must exist when InitTheme runs.
 */
using Telvonex.UI.Components;
using System.Globalization;
using System.Windows;

namespace SystemReport.Themes;

public class ThemeService : IThemeService
{
    private const string DarkThemeCommand = "dark";
    private const string ThemesDirectoryPathFormat = "pack://application:,,,/{0};component/Themes/";
    private const string ThemesDirectoryFullPathFormat = "pack://application:,,,/{0};component/Themes/{1}.xaml";
    private const string YellowLightBrushDirectoryFullPath = "pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Light.xaml";
    private const string YellowDarkBrushDirectoryFullPath = "pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Dark.xaml";
    private const string YellowLightTheme = "YellowLight";
    private const string YellowDarkTheme = "YellowDark";
    private readonly IThemeSelectorService themeSelectorService;

    public ThemeService(IThemeSelectorService themeSelectorService)
    {
        this.themeSelectorService = themeSelectorService;
    }

    public void InitTheme(string theme, string applicationAssemblyName)
    {
        // For example "dark-blue" contains "dark" and yields YellowDark, while "Dark" or "light"
        // yields YellowLight because the match is case-sensitive.
        string themeName = UseLightTheme(theme) ? YellowLightTheme : YellowDarkTheme;
        string themesDirectoryPath = string.Format(CultureInfo.InvariantCulture, ThemesDirectoryPathFormat, applicationAssemblyName);
        string themesDirectoryFullPath = string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFullPathFormat, applicationAssemblyName, themeName);

        themeSelectorService.Initialize(themesDirectoryPath);
        themeSelectorService.Themes.Add(new Theme(YellowLightTheme, new Uri(YellowLightBrushDirectoryFullPath)));
        themeSelectorService.Themes.Add(new Theme(YellowDarkTheme, new Uri(YellowDarkBrushDirectoryFullPath)));

        // Set the selected theme:
        ResourceDictionary resourceDictionary = new() { Source = new Uri(themesDirectoryFullPath) };
        // This replaces the whole application resource dictionary instead of merging into it.
        Application.Current.Resources = resourceDictionary;
        // SingleOrDefault gives null if no registered theme has this name and throws if more than
        // one does.
        Theme selectedTheme = themeSelectorService.Themes.SingleOrDefault(e => e.Name == themeName);
        themeSelectorService.SelectedTheme = selectedTheme;
    }

    private static bool UseLightTheme(string selectedTheme)
    {
        // The theme string must not be null, since Contains is called on it directly.
        return !selectedTheme.Contains(DarkThemeCommand, StringComparison.InvariantCulture);
    }
}
