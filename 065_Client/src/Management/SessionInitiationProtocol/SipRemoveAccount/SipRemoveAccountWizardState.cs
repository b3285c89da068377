/*
 * Carries the device selection taken when the remove-account command runs into the wizard view
 * model; the collection is stored as passed.
 */
using System.Collections.ObjectModel;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.SessionInitiationProtocol.SipRemoveAccount;

public class SipRemoveAccountWizardState
{
    public SipRemoveAccountWizardState(ReadOnlyCollection<DeviceViewModel> selectedDevices)
    {
        SelectedDevices = selectedDevices;
    }

    public ReadOnlyCollection<DeviceViewModel> SelectedDevices { get; }
}
