/*
 * Checks the version of exported server lists and upgrades them when needed.
 */
namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

internal interface IServerListUpgrader
{
    void UpgradeIfNeeded(ExportedServerLists serverLists);
    void ThrowIfUnsupportedVersion(int version);
}
