/*
 * Installer helpers that check a file's signature, handle install requests, and send requests over
 * a pipe.
 */
namespace Client.Application.LogOn.Private.ClientSwitch.Installer;

internal interface IClientInstallerOperations
{
	bool ValidateSignature(string filePath);

	string HandleInstallRequest(string request);

	string SendRequestOverPipe(string request);
}
