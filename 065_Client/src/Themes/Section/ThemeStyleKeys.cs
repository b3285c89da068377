namespace Client.Themes.Section
{
  /// <summary>
  /// Static class that holds string keys which is used by XAML for loading the section style depending on the current theme.
  /// </summary>
  public static class ThemeStyleKeys
  {
    /// <summary>
    /// Style for a light section
    /// </summary>
    public static string LightSectionStyleKey { get { return "LightSectionStyleKey"; } }

    /// <summary>
    /// Style for classic section
    /// </summary>
    public static string ClassicSectionStyleKey { get { return "ClassicSectionStyleKey"; } }

    /// <summary>
    /// Style for a dark section
    /// </summary>
    public static string DarkSectionStyleKey { get { return "DarkSectionStyleKey"; } }

    /// <summary>
    /// Style for an inversed section
    /// </summary>
    public static string InversedSectionStyleKey { get { return "InversedSectionStyleKey"; } }
  }
}
