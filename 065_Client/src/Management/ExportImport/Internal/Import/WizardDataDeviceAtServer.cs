/*
 * Flags whether a device's address or MAC already exists on one server.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    public class WizardDataDeviceAtServer
    {
        public bool AddressExist { get; set; }

        public bool MacAddressExist { get; set; }
    }
}
