/*
 * Chooses between an IP range and reading from a file.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange
{
    public enum IPRangeType
    {
        IPRange,
        FromFile,
    }
}
