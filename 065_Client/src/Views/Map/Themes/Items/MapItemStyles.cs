namespace Client.Views.Map.Themes.Items
{
  /// <summary>
  /// Resource keys for map item styles, matched against keys in the XAML resources.
  /// </summary>
  internal static class MapItemStyles
  {
    public static string MapItemNameTextStyle => "MapItemNameTextStyle";
    public static string SelectableMapItemImageStyle => "SelectableMapItemImageStyle";
  }
}
