namespace Client.Themes
{
  /// <summary>
  /// Static class that holds string keys which is used by XAML for loading different text block style depending on the current theme.
  /// </summary>
  public static class TextBlockStyleKeys
  {
    /// <summary>
    /// Textblock style that is used to indicate an informational text.
    /// </summary>
    public static string InfoTextStyle { get { return "TextBlockStyleKeys_InfoTextStyle"; } }
  }
}
