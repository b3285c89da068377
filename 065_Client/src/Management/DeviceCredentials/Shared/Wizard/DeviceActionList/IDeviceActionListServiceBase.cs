/*
 * Serves as the shared device action list service: a settable wizard state, three flags, the
 * per-device data list, and methods to extract data from the cache and to update the action list,
 * optionally for selected devices only.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList
{
    internal interface IDeviceActionListServiceBase
    {
        WizardStateBase WizardState { get; set; }

        bool UseMacAddress { get; }

        bool PortChosenFromCsvExists { get; }

        bool UseSpecifiedServer { get; }

        List<DeviceActData> DeviceActDataList { get; }

        void ExtractDataFromCacheIfNotDoneOrIfInvalid();

        void UpdateActionList(bool selectedOnly);
    }
}
