/*
 * Applies the client's colour theme and keeps the registry choice, the image theme service and the
 * theme selector in step. InitializeStartTheme must run first: it stores the assembly name used
 * for every theme file path, registers the theme names with both services, subscribes to system
 * theme changes and applies the theme read from the registry. SetTheme(string) maps a registry key
 * to a theme, sends telemetry, writes the key and then applies it. The private SetTheme sets the
 * image theme name, swaps the application resource dictionary and selects the matching selector
 * theme. Unknown stored values fall back to the theme keyed "System", then to the first theme by
 * Order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Components;
using CA.Core.Telemetering;
using Client.Common.ClientRegistry;
using Client.Common.UI;
using Client.Themes.Private;

namespace Client.Themes
{
    /// <inheritdoc />
    [SingleInstance]
    public class ThemeSwitchService : IThemeSwitchService
    {
        private const string ThemesDirectoryPathFormat = "pack://application:,,,/{0};component/Themes/";
        private const string ThemesDirectoryFullPathFormat = "pack://application:,,,/{0};component/Themes/{1}.xaml";
        private const string YellowLightBrushDirectoryFullPath = "pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Light.xaml";
        private const string YellowDarkBrushDirectoryFullPath = "pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Dark.xaml";
        /// <summary>
        /// This resource name is used when no theme is given; it is also appended to the theme
        /// service list and registered on the selector with the light brushes.
        /// </summary>
        private const string DefaultThemeName = "YellowLight";

        /// <summary>
        /// Registry value that is written, and searched for, when the stored value is missing or
        /// matches no theme's RegistryKey.
        /// </summary>
        private static readonly string DefaultRegistryKeyValue = "System";

        private readonly IThemeSelectorService themeSelectorService;
        private readonly IClientRegistryAccessor registryAccessor;
        private readonly ITelemetryConfigurationService telemetryConfigurationService;
        private readonly IResourceDictionaryProxy resourceDictionaryProxy;
        private readonly Telvonex.Themes.IThemeService themeService;
        private readonly IReadOnlyList<IThemeBase> themes;
        /// <summary>
        /// Set only in InitializeStartTheme; the private SetTheme builds paths from it, so that
        /// method must run before any theme is applied.
        /// </summary>
        private string assemblyName;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ThemeSwitchService" /> class.
        /// </summary>
        /// <remarks>
        ///     This constructor initializes a new instance of the
        ///     <see cref="ThemeSwitchService" /> class with the specified parameters.
        /// </remarks>
        /// <param name="themeSelectorService">The service responsible for selecting and managing themes.</param>
        /// <param name="registryAccessor">
        ///     The accessor for accessing the client registry, providing
        ///     methods for reading and writing registry values.
        /// </param>
        /// <param name="themes">
        ///     A collection of themes available for selection; this collection defines the
        ///     different themes that can be applied to the application.
        /// </param>
        /// <param name="telemetryConfigurationService">
        ///     The service that provides configuration for telemetry, controlling the tracking of client events and
        ///     behaviors.
        /// </param>
        /// <param name="resourceDictionaryProxy">
        ///     The proxy for managing resource dictionaries, replacing resource dictionaries as needed.
        /// </param>
        /// <param name="themeService">
        ///     The theme of the themed images (Themes/&lt;theme&gt;/&lt;file&gt;), kept to the theme set here.
        /// </param>
        public ThemeSwitchService(IThemeSelectorService themeSelectorService,
            IClientRegistryAccessor registryAccessor, IEnumerable<IThemeBase> themes,
            ITelemetryConfigurationService telemetryConfigurationService, IResourceDictionaryProxy resourceDictionaryProxy,
            Telvonex.Themes.IThemeService themeService)
        {
            this.themeService = themeService;
            this.themeSelectorService = themeSelectorService;
            this.registryAccessor = registryAccessor;
            // Sorting by Order makes the first-theme fallback and the list returned by GetThemes
            // follow that order.
            this.themes = themes.OrderBy(t => t.Order).ToList();
            this.telemetryConfigurationService = telemetryConfigurationService;
            this.resourceDictionaryProxy = resourceDictionaryProxy;
        }

        /// <inheritdoc />
        public void InitializeStartTheme(string currentAssemblyName)
        {
            assemblyName = currentAssemblyName;

            var themeDirectoryPath = string.Format(CultureInfo.InvariantCulture, ThemesDirectoryPathFormat,
                currentAssemblyName);

            themeSelectorService.Initialize(themeDirectoryPath);
            themeService.Init(themes.Select(t => t.ThemeResources).Append(DefaultThemeName).ToList());

            // The private SetTheme selects the selector theme whose Name equals the resource name,
            // and sets SelectedTheme to null when none matches.
            themeSelectorService.Themes.Add(new Theme(DefaultThemeName, new Uri(YellowLightBrushDirectoryFullPath)));
            themeSelectorService.Themes.Add(new Theme("YellowDark", new Uri(YellowDarkBrushDirectoryFullPath)));

            // Only a SystemTheme among the injected themes gets this handler; without one, system
            // theme changes are not followed.
            if (themes.FirstOrDefault(t => t is SystemTheme) is SystemTheme systemTheme)
            {
                systemTheme.SystemThemeChanged += OnSystemThemeChanged;
            }

            if (!TryGetThemeFromRegistry(out var selectedTheme))
            {
                // When no theme matches either the stored value or "System", the lowest-Order
                // theme is used; an empty list gives null, which SetTheme turns into
                // DefaultThemeName.
                selectedTheme = themes?.FirstOrDefault();
            }

            SetTheme(selectedTheme);
        }
    
        /// <inheritdoc />
        public string GetThemeFromRegistry()
        {
            // This is also true when the stored value is unknown but a theme keyed "System"
            // exists, so the registry is rewritten only when neither matches.
            if (TryGetThemeFromRegistry(out var selectedTheme))
            {
                return selectedTheme.RegistryKey;
            }

            ThemeRegistryHelper.TrySetThemeInRegistry(registryAccessor, DefaultRegistryKeyValue);
            return DefaultRegistryKeyValue;
        }

        /// <inheritdoc />
        public void SetTheme(string theme)
        {
            var selectedTheme = themes.FirstOrDefault(x => x.RegistryKey == theme);
            if (selectedTheme == null)
            {
                // An unknown key changes nothing: there is no telemetry, no registry write and no
                // theme switch.
                return;
            }

           
            // The old value is read before the write below, so telemetry reports both the previous
            // key and the new one.
            ThemeRegistryHelper.TryGetThemeFromRegistry(registryAccessor, out var oldTheme, DefaultRegistryKeyValue);
            TrackThemeChanged(oldTheme, selectedTheme.RegistryKey);
            
            ThemeRegistryHelper.TrySetThemeInRegistry(registryAccessor, selectedTheme.RegistryKey);

            SetTheme(selectedTheme);
        }

        /// <inheritdoc />
        public IReadOnlyList<IThemeBase> GetThemes()
        {
            return themes;
        }

        private void SetTheme(IThemeBase theme)
        {
            var themeName = DefaultThemeName;
            if (theme != null)
            {
                themeName = theme.ThemeResources;
            }
     
            Log.Info($"Theme set to {themeName}");
            // The image theme name is set before the resource dictionary swap;
            // ThemeImageCache.GetImage builds its paths from this value.
            themeService.CurrentTheme = themeName;

            var themeFileFullPath = string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFullPathFormat, assemblyName, themeName);
            resourceDictionaryProxy.SetApplicationResourceSourceAndAddResourceDictionary(new Uri(themeFileFullPath));

            themeSelectorService.SelectedTheme =
                themeSelectorService.Themes.FirstOrDefault(t => t.Name == themeName);
        }

        private bool TryGetThemeFromRegistry(out IThemeBase selectedTheme)
        {
            ThemeRegistryHelper.TryGetThemeFromRegistry(registryAccessor, out var registryKeyValue,
                    DefaultRegistryKeyValue);

            // The lookup falls back from the stored key to the "System" key, and returns false
            // only when neither matches.
            selectedTheme = themes.FirstOrDefault(x => x.RegistryKey == registryKeyValue);
            if (selectedTheme == null)
            {
                Log.Warn("Unable to find theme, selecting default theme.");

                selectedTheme = themes.FirstOrDefault(x => x.RegistryKey == DefaultRegistryKeyValue);
            }

            if (selectedTheme == null)
            {
                Log.Warn("Unable to find default theme.");
                return false;
            }

            return true;
        }

        private void TrackThemeChanged(string oldTheme, string newTheme)
        {
            // Theme changes are reported only when anonymous data sharing is allowed.
            if (!telemetryConfigurationService.CanShareAnonymousData)
            {
                return;
            }
            
            Telemetry.Event(TelemetryCategory.INTERACT, "ThemeSelected", new TelemetryProperties { [TelemetryProperty.OldTheme] = oldTheme, [TelemetryProperty.NewTheme] = newTheme });
        }

        private void OnSystemThemeChanged(object sender, EventArgs e)
        {
            TryGetThemeFromRegistry(out var theme);
            // A system change is applied only while the stored selection resolves to the
            // SystemTheme; any other stored selection is left as it is.
            if (theme is not SystemTheme _)
            {
                return;
            }

            // Dispatcher.Invoke runs SetTheme on the application's dispatcher thread and blocks
            // until it finishes, because SetTheme changes application resources.
            System.Windows.Application.Current.Dispatcher.Invoke(() => { SetTheme(theme); });
        }
    }
}
