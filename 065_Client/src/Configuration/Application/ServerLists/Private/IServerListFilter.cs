/*
 * Removes duplicate entries from server lists, in both the settings form and the exported-file
 * form.
 */
using Client.Configuration.Application.ServerLists.Private.FileParsing;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.Private;

internal interface IServerListFilter
{
    void RemoveDuplicates(SerializableServerLists serverLists);
    void RemoveDuplicates(ExportedServerLists serverLists);
}
