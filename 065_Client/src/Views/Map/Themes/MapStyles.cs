namespace Client.Views.Map.Themes
{
  /// <summary>
  /// Resource keys for map view styles; each value must match a key in the XAML resources.
  /// </summary>
  internal static class MapStyles
  {
    public static string ButtonListBoxStyle => "MapButtonListBoxStyle";
    public static string ListBoxStyle => "MapListBoxStyle";
    public static string OverlayToggleButtonStyle => "MapOverlayToggleButtonStyle";
    public static string OverlayButtonStyle => "MapOverlayButtonStyle";
  }
}
