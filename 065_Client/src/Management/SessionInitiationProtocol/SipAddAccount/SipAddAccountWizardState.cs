/*
 * Wizard data shared by the pages and the command: for each device, the SIP account parameters to
 * add.
 */
using System.Collections.Generic;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    public class SipAddAccountWizardState
    {
        public IDictionary<DeviceViewModel, IList<SipAddAccountParameters>> NewAccountData { get; set; }
    }
}
