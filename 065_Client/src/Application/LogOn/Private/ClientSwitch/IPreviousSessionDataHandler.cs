using Client.Application.LogOn.Private.UI;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.ClientSwitch;

/// <summary>
/// Conversion handler that translate PreviousSessionData to ChosenServers and vice versa.
/// </summary>
public interface IPreviousSessionDataHandler
{
	/// <summary>
	/// Try to convert a collection of ServerData to PreviousSessionData.
	/// </summary>
	/// <param name="servers">Collection of ServerData</param>
	/// <returns>PreviousSessionData or null if conversion wasn't successful</returns>
	PreviousSessionData TryConvertToPreviousSessionData(IReadOnlyList<ServerData> servers);

	/// <summary>
	/// Try to convert a PreviousSessionData to ChosenServers.
	/// </summary>
	/// <param name="previousSessionData">PreviousSessionData</param>
	/// <returns>ChosenServers or null if conversion wasn't successful</returns>
	ChosenServers TryGetChosenServers(PreviousSessionData previousSessionData);

	/// <summary>
	/// Try to convert a previousSessionData to a collection of ServerData.
	/// </summary>
	/// <param name="previousSessionData">PreviousSessionData</param>
	/// <returns>Collection of ServerData</returns>
	IReadOnlyList<ServerData> TryConvertToServerData(PreviousSessionData previousSessionData);
}
