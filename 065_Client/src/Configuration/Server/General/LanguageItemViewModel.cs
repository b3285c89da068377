/*
 * Immutable pair holding a language display name and code, both set only in the constructor.
 */
namespace Client.Configuration.Server.General
{
    public class LanguageItemViewModel
    {
        public string DisplayName { get; }

        public string LanguageCode { get; }
        public LanguageItemViewModel(string displayName, string languageCode)
        {
            LanguageCode = languageCode;
            DisplayName = displayName;
        }
    }
}
