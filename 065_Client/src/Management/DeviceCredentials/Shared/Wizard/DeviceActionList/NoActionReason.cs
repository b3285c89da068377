/*
 * Gives the reasons a device gets no action: None, one CsvDoublet, then six CsvNoCorresponding and
 * six InventoryDoublet cases. The last two groups are split by key combination, from Mac alone up
 * to server, address and port.
 */
namespace Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList
{
    internal enum NoActionReason
    {
        None,

        CsvDoublet,

        CsvNoCorrespondingMac,

        CsvNoCorrespondingServerAndMac,

        CsvNoCorrespondingAddress,

        CsvNoCorrespondingAddressAndPort,

        CsvNoCorrespondingServerAndAddress,

        CsvNoCorrespondingServerAndAddressAndPort,

        InventoryDoubletMac,

        InventoryDoubletServerAndMac,

        InventoryDoubletAddress,

        InventoryDoubletAddressAndPort,

        InventoryDoubletServerAndAddress,

        InventoryDoubletServerAndAddressAndPort,
    }
}
