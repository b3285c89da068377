/*
 * Outcomes of installing a switched client, including a .NET install and a firewall error.
 */
namespace Client.Application.LogOn.Private.ClientSwitch;

public enum ClientSwitchInstallationResult
{
	InstallSuccessful,
	DotNetInstallSuccessful,
	InstallFailed,
	FirewallError
}
