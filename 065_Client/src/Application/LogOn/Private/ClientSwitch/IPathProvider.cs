/*
 * Supplies the current and legacy install paths that GetCompatibleClientPathOrDefault takes.
 */
namespace Client.Application.LogOn.Private.ClientSwitch;

public interface IPathProvider
{
    string ClientInstallationPath { get; }
    string LegacyClientInstallationPath { get; }
}
