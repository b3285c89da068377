/*
 * Imports server lists from a file path and exports them to one, optionally just a selected list.
 */
using Client.Configuration.Application.Settings.Servers;
namespace Client.Configuration.Application.ServerLists.Private.FileParsing
{
    internal interface IServerListFileService
    {
        ImportedServerLists ImportServerListsFromFile(string filePath);
        void ExportServerListsToFile(string filePath, ServerList? selectedServerList = null);
    }
}
