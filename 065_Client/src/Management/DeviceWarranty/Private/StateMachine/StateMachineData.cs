/*
 * Mutable data shared by all executors during one run. Initiate clears the per-run flags and
 * device list when a run starts, but leaves RemainingNumberOfNoGuiSyncAttemptsForPendingDevices
 * untouched, so that count carries over between runs.
 */
using System.Collections.Generic;
using Client.Management.DeviceWarranty.Private.Data;

namespace Client.Management.DeviceWarranty.Private.StateMachine;

internal class StateMachineData
{
	public GuiLevel GuiLevel;
	public DeviceSelectionPolicy DeviceSelection;
	public bool HasShownPopupWindowInfoSinceIdle;
	public bool HasShownBrowserLoginSinceIdle;
	public bool HasRefreshedTokensSinceIdle;
	public List<DeviceData> DevicesToSynchronize;
	public int RemainingNumberOfNoGuiSyncAttemptsForPendingDevices;

	public void Initiate(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection)
	{
		GuiLevel = guiLevel;
		DeviceSelection = deviceSelection;
		HasShownPopupWindowInfoSinceIdle = false;
		HasShownBrowserLoginSinceIdle = false;
		HasRefreshedTokensSinceIdle = false;
		DevicesToSynchronize = null;
	}
}
