using System.Configuration;

namespace CA.Core.ApplicationSettings
{
    /// <summary>
    /// Makes a settings class keep its values through the given provider (one per installation) instead of
    /// the default per-user provider: every property is served by it, and values are read anew from it.
    /// </summary>
    public static class InstallSettingsProvider
    {
        public static void SetProvider(ApplicationSettingsBase settings, SettingsProvider provider)
        {
            if (settings.Providers[provider.Name] == null)
            {
                settings.Providers.Add(provider);
            }

            foreach (SettingsProperty property in settings.Properties)
            {
                property.Provider = provider;
            }

            settings.Reload();
        }
    }
}
