/*
 * Runs a client setup file and reports the installation outcome.
 */
namespace Client.Application.LogOn.Private.ClientSwitch
{
  using System.Threading.Tasks;

  public interface IClientSwitchExeService
  {
    Task<ClientSwitchInstallationResult> ExecuteAsync(string setupFile);
  }
}
