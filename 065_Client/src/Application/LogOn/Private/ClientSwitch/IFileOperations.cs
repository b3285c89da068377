/*
 * File helpers for client switching: delete a setup folder, or find an installed client that is
 * compatible with the server's protocol and application versions, else a default.
 */
using System;
namespace Client.Application.LogOn.Private.ClientSwitch;

public interface IFileOperations
{
	void RemoveFolder(string clientSetupPath);
	string GetCompatibleClientPathOrDefault(string installPath, string legacyInstallPath, Version serverProtocolVersion, Version serverApplicationVersion);
}
