using CA.Core.Localization;
using CA.Core.RegistryAccess;
using Telvonex.DependencyInjection;
using Xunit;

namespace CA.Core.Tests
{
    public class LocalizationTests
    {
        private sealed class LanguageRegistry : ILanguageRegistryAccessor
        {
            public string Preferred;
            public string Installed;

            public string GetPreferredLanguage() => Preferred;
            public string GetInstalledLanguage() => Installed;
            public void SetPreferredLanguage(string language) => Preferred = language;
        }

        private static ILocalizationService Resolve(LanguageRegistry registry)
        {
            // As the client programs join it: CA.Core scanned, the program's language accessor registered.
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies("CA.Core");
            builder.RegisterAsSingleInstance<ILanguageRegistryAccessor>(registry);
            return builder.Build().Resolve<ILocalizationService>();
        }

        [Fact]
        public void Client_language_is_the_users_choice_else_the_installed_one()
        {
            var chosen = Resolve(new LanguageRegistry { Preferred = "de-DE", Installed = "fr-FR" });
            Assert.Equal("de-DE", chosen.InitializeLanguageSettings().Name);
            Assert.Equal("de-DE", chosen.ActivatedLanguageCode);
            Assert.Equal("de-DE", Cultures.UICulture.Name);

            var installed = Resolve(new LanguageRegistry { Preferred = "", Installed = "fr-FR" });
            Assert.Equal("fr-FR", installed.InitializeLanguageSettings().Name);
            Assert.Equal("fr-FR", installed.ActivatedLanguageCode);
        }
    }
}
