/*
 * Outcomes of switching client versions: success, a .NET install, download or install failures, an
 * abort, or no download support.
 */
namespace Client.Application.LogOn.Private.ClientSwitch;

public enum ClientSwitchResultCode
{
	SwitchSucessful,
	SwitchFailed,
	NewDotNetVersionSuccessfullyInstalled,
	DownloadOfClientInstallerFailed,
	InstallFailed,
	SwitchAborted,
	DownloadNotSupported,
}
