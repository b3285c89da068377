/*
 * Shared state of the credentials adjustment wizard. It adds the chosen action, the rule object
 * for that action and per-device fetched data keyed by device id, which starts as null, so devices
 * are treated as having no fetched data.
 */
using System.Collections.Generic;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.Common;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal class WizardState : WizardStateBase
    {
        public WizardState(IDeviceCache deviceCache) : base(deviceCache)
        {
            FetchedDeviceData = null;
        }

        public ActionType ActionType { get; set; }

		public Dictionary<IdDto, FetchedDeviceData> FetchedDeviceData { get; set; }

        public IActionTypeSpecific ActionTypeSpecific { get; set; }
    }
}
