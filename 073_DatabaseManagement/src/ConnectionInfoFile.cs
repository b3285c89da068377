/*
 * Name of the JSON file that is combined with the connection information folder.
 */
namespace DatabaseManagement;

public static class ConnectionInfoFile
{
    public const string FileName = "connection_info.json";
}
