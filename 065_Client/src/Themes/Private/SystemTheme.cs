/*
 * Theme that follows the operating system's light or dark app choice instead of a fixed setting.
 * The constructor reads the current choice through ThemeRegistryHelper and subscribes to system
 * preference changes. On a relevant change the handler rereads the choice, stores it, notifies
 * property listeners and then raises SystemThemeChanged. ThemeResources and IconTemplate both
 * derive from that one flag, so they always switch together.
 */
using System;
using System.Runtime.ConstrainedExecution;
using Telvonex.Core.DependencyInjection;
using CA.Core.RegistryAccess;
using Microsoft.Win32;

namespace Client.Themes.Private
{
    [SingleInstance]
    class SystemTheme : ThemeBase
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private bool useLightTheme;

        public override string RegistryKey { get; } = "System";
        public override string DisplayName { get; } = Properties.Resources.SystemTheme_Name;

        public SystemTheme(IRegistryAccessorFactory registryAccessorFactory)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.useLightTheme = ThemeRegistryHelper.UseLightThemeInApps(registryAccessorFactory);

            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
        }

        public event EventHandler SystemThemeChanged;

        public override string ThemeResources
        {
            get
            {
                // E.g. a true flag gives "YellowLight" and false gives "YellowDark", the two names
                // NameHelper maps to light and dark.
                return !useLightTheme ? "YellowDark" : "YellowLight";
            }
        }

        public override string IconTemplate
        {
            get { return !useLightTheme ? Svg.ConstantIconKeys.TelvonexSystemDarkThemeIconTemplate : Svg.ConstantIconKeys.TelvonexSystemLightThemeIconTemplate; }
        }

        public override ThemeOrder Order
        {
            get { return ThemeOrder.System; }
        }

        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Only General and Color category changes lead to a reread; every other category
            // returns at once.
            if (e.Category != UserPreferenceCategory.General && e.Category != UserPreferenceCategory.Color)
            {
                return;
            }

            bool useLightThemeInApps = ThemeRegistryHelper.UseLightThemeInApps(registryAccessorFactory);

            if (this.useLightTheme == useLightThemeInApps)
            {
                return;
            }

            // The field is set before notifying so handlers that read ThemeResources or
            // IconTemplate already see the new value.
            this.useLightTheme = useLightThemeInApps;
            OnPropertiesChanged();

            SystemThemeChanged?.Invoke(this, null);
        }
    }
}
