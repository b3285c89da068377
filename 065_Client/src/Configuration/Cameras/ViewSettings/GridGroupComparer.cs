namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Collections;

  using Client.Views.Data;

  public class GridGroupComparer : IComparer
  {
    /// <summary>
    /// Compare the grid configurations to determine the order they should be applied.
    /// </summary>
    /// <param name="x">grid configuration.</param>
    /// <param name="y">grid configuration.</param>
    /// <returns>
    ///   <para>
    ///   If x is "None"
    ///   <para/>
    ///     Return -1 (x goes before y)
    ///   </para>
    ///   <para>
    ///   If y is "None"
    ///   <para/>
    ///     Return 1 (x goes after y)
    ///   </para>
    ///   <para>
    ///   If neither is "None"
    ///   <para/>
    ///     Return the difference in the number of Placeholders found in the two grids (in ascending order by size)
    ///   </para>
    /// </returns>
    public int Compare(object x, object y)
    {
      // Both arguments must be GridConfigurationViewModel instances. Anything else casts to null,
      // and the mode access below throws.
      var gridConfiguration1 = x as GridConfigurationViewModel;
      var gridConfiguration2 = y as GridConfigurationViewModel;

      // Order across modes is Current, then None, then Wide, then every other mode. Any two other
      // modes compare as equal, whatever their placeholder counts.
      if (gridConfiguration1.GridConfigurationMode == gridConfiguration2.GridConfigurationMode)
      {
        // Within one mode, the configuration with fewer placeholders sorts first.
        if (gridConfiguration1.Placeholders.Count > gridConfiguration2.Placeholders.Count)
        {
          return 1;
        }

        if (gridConfiguration1.Placeholders.Count < gridConfiguration2.Placeholders.Count)
        {
          return -1;
        }

        return 0;
      }

      // Place current first in the list
      if (gridConfiguration1.GridConfigurationMode == GridConfigurationMode.Current)
      {
        return -1;
      }

      if (gridConfiguration2.GridConfigurationMode == GridConfigurationMode.Current)
      {
        return 1;
      }

      // Place none fist in list.
      if (gridConfiguration1.GridConfigurationMode == GridConfigurationMode.None)
      {
        return -1;
      }

      if (gridConfiguration2.GridConfigurationMode == GridConfigurationMode.None)
      {
        return 1;
      }

      // Place wide before the remaining configurations.
      if (gridConfiguration1.GridConfigurationMode == GridConfigurationMode.Wide)
      {
        return -1;
      }

      if (gridConfiguration2.GridConfigurationMode == GridConfigurationMode.Wide)
      {
        return 1;
      }

      // All other configurations.
      return 0;
    }
  }
}
