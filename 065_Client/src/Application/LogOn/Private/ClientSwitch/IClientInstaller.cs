/*
 * Runs an installer file with arguments, as MSI or not, and returns an integer code.
 */
namespace Client.Application.LogOn.Private.ClientSwitch;

public interface IClientInstaller
{
    int Run(string filePath, string arguments, bool isMsi);
}
