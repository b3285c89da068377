/*
 * Starts a registration request either now or after a delay, with a GUI level and a selection
 * policy. It can cancel the request or drop the token, and it raises GuiInfoMightHaveChanged.
 */
using System;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    internal interface IDeviceRegisterStateMachine
    {
        event EventHandler GuiInfoMightHaveChanged;

        void InitiateRequest(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection);

        void InitiateRequestWithDelay(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection, TimeSpan delay);

        Task DropTokenAsync();

        void Cancel();
    }
}
