/*
 * Fixed pairing of a language's display name with its code, used as an entry in the customize
 * tab's language list.
 */
namespace Client.Configuration.CustomizeTab.Private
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
