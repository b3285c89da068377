/*
 * Fixed default widths of 150 for the source name, source key, view name and server name columns.
 */
namespace Client.Configuration.Devices.ExternalEventManagement.Private
{
  public static class DefaultColumnWidths
  {
    #region Fields

    public static readonly double SourceName = 150;
    public static readonly double SourceKey = 150;
    public static readonly double ViewName = 150;
    public static readonly double ServerName = 150;

    #endregion
  }
}
