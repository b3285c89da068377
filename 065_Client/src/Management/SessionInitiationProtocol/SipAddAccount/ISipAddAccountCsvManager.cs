/*
 * Contract for building CSV template file bytes and turning file bytes into SIP account parameter
 * lists keyed by device view model.
 */
using Client.Management.DeviceManagement.List.DeviceList;
using System.Collections.Generic;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    public interface ISipAddAccountCsvManager
    {
        byte[] GenerateTemplateFileContent();
        
        IDictionary<DeviceViewModel, IList<SipAddAccountParameters>> GenerateNewAccountData(byte[] fileContent);
    }
}
