/*
 * Keeps the WPF application's theme matched to the Windows light or dark app setting. InitTheme
 * must run first: it stores the assembly name used to build pack URIs, registers the two yellow
 * themes with the selector service, subscribes to system preference changes and applies the first
 * theme. SetTheme reads AppsUseLightTheme from the current user's registry, swaps the application
 * resource dictionary to the matching theme XAML and marks that theme as selected. It runs again
 * on each General or Color preference change.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Text;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Components;
using CA.Core.RegistryAccess;
using Microsoft.Win32;

namespace ServiceControl.Themes
{
    [SingleInstance]
    public class ThemeService(IThemeSelectorService themeSelectorService,
        IRegistryAccessorFactory registryAccessorFactory) : IThemeService
    {
        private const string YellowLightBrushDirectoryFullPath = @"pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Light.xaml";
        private const string YellowDarkBrushDirectoryFullPath = @"pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Dark.xaml";
        private const string YellowLightTheme = "YellowLight";
        private const string YellowDarkTheme = "YellowDark";
        private static readonly CompositeFormat ThemesDirectoryPathFormat = CompositeFormat.Parse(@"pack://application:,,,/{0};component/Themes/");
        private static readonly CompositeFormat ThemesDirectoryFullPathFormat = CompositeFormat.Parse(@"pack://application:,,,/{0};component/Themes/{1}.xaml");
        private readonly IThemeSelectorService themeSelectorService = themeSelectorService;
        private readonly IRegistryAccessorFactory registryAccessorFactory = registryAccessorFactory;
        /// <summary>
        /// Set by InitTheme and read by every SetTheme call to build the theme URI.
        /// </summary>
        private string? assemblyName;


        public void InitTheme(string applicationAssemblyName)
        {
            assemblyName = applicationAssemblyName;

            var themesDirectoryFullPath = string.Format(CultureInfo.InvariantCulture,
                ThemesDirectoryPathFormat,
                applicationAssemblyName);

            themeSelectorService.Initialize(themesDirectoryFullPath);

            // Both themes must be in Themes, because SetTheme looks up its chosen name there with
            // SingleOrDefault.
            themeSelectorService.Themes.Add(new Theme(YellowLightTheme, new Uri(YellowLightBrushDirectoryFullPath)));
            themeSelectorService.Themes.Add(new Theme(YellowDarkTheme, new Uri(YellowDarkBrushDirectoryFullPath)));

            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;

            SetTheme();
        }

        public bool IsLightThemeUsed()
        {
            // Any name other than the two yellow themes is treated as light.
            return themeSelectorService.SelectedTheme.Name switch
            {
                YellowLightTheme => true,
                YellowDarkTheme => false,
                _ => true,
            };
        }

        private void SetTheme()
        {
            var themeName = UseLightTheme() ? YellowLightTheme : YellowDarkTheme;

            var uri = new Uri(string.Format(CultureInfo.InvariantCulture,
                ThemesDirectoryFullPathFormat,
                assemblyName,
                themeName));

            // Returning on an unchanged URI avoids reloading the resource dictionary and
            // reselecting the theme when a preference event does not change the mode.
            if (Application.Current.Resources.Source == uri)
            {
                return;
            }

            Application.Current.Resources.Source = uri;

            var selectedTheme = themeSelectorService.Themes.SingleOrDefault(theme => theme.Name == themeName);
            themeSelectorService.SelectedTheme = selectedTheme;
        }

        private bool UseLightTheme()
        {
            const string personalizeKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize";
            var personalizeRegistry = registryAccessorFactory.CreateCurrentUser(personalizeKeyPath);

            // A missing value reads as null and falls back to light.
            return personalizeRegistry.GetBoolean("AppsUseLightTheme") ?? true;
        }

        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Only General and Color changes can carry the light or dark switch, so every other
            // category is ignored.
            if (e.Category != UserPreferenceCategory.General && e.Category != UserPreferenceCategory.Color)
            {
                return;
            }

            SetTheme();
        }
    }
}
