/*
 * Maps an exported column name to its InformationType using exact, case-sensitive string matches.
 * Most names spell their enum member identically, while "MacAddress" maps to MACAddress.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.Services.DeviceReporting;

namespace Client.Management.DeviceReporting.Private
{
    internal class DeviceReportingConverter
    {
        public static InformationType ToInformationType(string name)
        {
            switch (name)
            {
                case "MacAddress":
                    return InformationType.MACAddress;
                case "Status":
                    return InformationType.Status;
                case "Address":
                    return InformationType.Address;
                case "HostName":
                    return InformationType.HostName;
                case "Model":
                    return InformationType.Model;
                case "Manufacturer":
                    return InformationType.Manufacturer;
                case "Firmware":
                    return InformationType.Firmware;
                case "Dhcp":
                    return InformationType.Dhcp;
                case "Tags":
                    return InformationType.Tags;

                case "UpnpFriendlyName":
                    return InformationType.UpnpFriendlyName;

                case "ServerName":
                    return InformationType.ServerName;

                case "CameraNames":
                    return InformationType.CameraNames;

                case "Dot1XStatus":
                    return InformationType.Dot1XStatus;

                case "HttpsStatus":
                    return InformationType.HttpsStatus;
                default:
                    // Any other name, including null or a name in a different letter case, throws
                    // the exception returned by Asserter.FailException with the column name.
                    throw Asserter.FailException("Column {0} can not be exported.", name);
            }
        }
    }
}
