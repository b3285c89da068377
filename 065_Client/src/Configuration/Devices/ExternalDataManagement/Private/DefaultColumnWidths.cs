/*
 * Holds a default width of 150 for each of the five columns in the external data source list.
 */
namespace Client.Configuration.Devices.ExternalDataManagement.Private;

public static class DefaultColumnWidths
{
    public static readonly double SourceName = 150;
    public static readonly double SourceKey = 150;
    public static readonly double ViewName = 150;
    public static readonly double ComponentName = 150;
    public static readonly double ServerName = 150;
}
