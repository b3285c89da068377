/*
 * Executes an MSI setup file and reports the installation outcome asynchronously.
 */
namespace Client.Application.LogOn.Private.ClientSwitch
{
    public interface IClientSwitchMsiService
    {
        Task<ClientSwitchInstallationResult> ExecuteAsync(string setupFile);
    }
}
