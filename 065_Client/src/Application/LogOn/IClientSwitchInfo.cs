/*
 * Tracks whether the client was switched and checks version compatibility.
 */
using System;
namespace Client.Application.LogOn;

public interface IClientSwitchInfo
{
	bool IsSwitched { get; }

	void SetIsNotSwitched();

	bool IsCompatible(Version acsFileVersion);
}
