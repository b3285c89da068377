/*
 * Holds the resource key names for the servers page styles, so code and XAML can refer to them by
 * one shared string. Each property returns a fixed literal.
 */
namespace Client.Configuration.Servers.Private.Themes
{
  public static class ServersControlStyles
  {
    public static string HeaderStyleKey
    {
      get { return "ServersHeaderStyleKey"; }
    }

    public static string ContentStyleKey
    {
      get { return "ServersContentStyleKey"; }
    }

    public static string OverviewStyleKey
    {
      get { return "ServersOverviewStyleKey"; }
    }

    public static string PieChartStyleKey
    {
      get { return "ServersPieChartStyleKey"; }
    }

    public static string ServersWithErrorsHeaderStyleKey
    {
      get { return "ServersWithErrorsHeaderStyleKey"; }
    }

    public static string ServersWithErrorsListStyleKey
    {
      get { return "ServersWithErrorsListStyleKey"; }
    }

    public static string ButtonPanelStyleKey
    {
      get { return "ServersButtonPanelStyleKey"; }
    }

    public static string SearchControlStyleKey
    {
      get { return "ServersSearchControlStyleKey"; }
    }
    
    public static string ListViewStyleKey
    {
      get { return "ServersListViewStyleKey"; }
    }

    /// <summary>
    /// Unlike the other keys, this one has no Servers prefix, so it shares its name space with keys
    /// elsewhere in the merged resources.
    /// </summary>
    public static string ProgressStyleKey
    {
      get { return "ProgressStyleKey"; }
    }
  }
}
