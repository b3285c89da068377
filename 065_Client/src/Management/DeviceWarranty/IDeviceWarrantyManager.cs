/*
 * Starts device registration at a given GUI level and selection policy, optionally after an
 * initial wait. It also drops tokens, fetches info for the GUI asynchronously, and raises
 * GuiInfoMightHaveChanged.
 */
using System;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty
{
    public interface IDeviceWarrantyManager
    {
        event EventHandler GuiInfoMightHaveChanged;

        void CallForDeviceRegistration(
            GuiLevel guiLevel,
            DeviceSelectionPolicy deviceSelection);

        void CallForDeviceRegistration(
            GuiLevel guiLevel,
            DeviceSelectionPolicy deviceSelection,
            TimeSpan initialWaitTime);

        Task DropTokensAsync();

        Task<DeviceWarrantySettingsInfo> GetInfoForGuiAsync();
    }
}
