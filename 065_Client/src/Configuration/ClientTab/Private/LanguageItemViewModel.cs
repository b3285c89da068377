/*
 * Holds a language's display name and code, set once in the constructor, for the language picker,
 * which sorts the items by display name.
 */
namespace Client.Configuration.ClientTab.Private
{
    public class LanguageItemViewModel
    {
        public LanguageItemViewModel(string displayName, string languageCode)
        {
            this.LanguageCode = languageCode;
            this.DisplayName = displayName;
        }

        public string DisplayName { get; private set; }

        public string LanguageCode { get; private set; }
    }
}
