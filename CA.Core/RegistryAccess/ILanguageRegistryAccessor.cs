namespace CA.Core.RegistryAccess
{
    /// <summary>The language chosen by the user and the language installed with the product, kept in the registry.</summary>
    public interface ILanguageRegistryAccessor
    {
        string GetPreferredLanguage();

        string GetInstalledLanguage();

        void SetPreferredLanguage(string language);
    }
}
