/*
 * Immutable pair of a language's display name and its code, as used by a language selection list.
 */
namespace Client.Configuration.ClientPage.Private
{
  public class LanguageItemViewModel
  {
    public LanguageItemViewModel(string displayName, string languageCode)
    {
      LanguageCode = languageCode;
      DisplayName = displayName;
    }

    public string DisplayName { get; private set; }
    public string LanguageCode { get; private set; }
  }
}
