/*
 * Declares a status as a short text and an extended text description.
 */
namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
    public interface IStatusViewModel
    {
        string Description { get; }

        string ExtendedDescription { get; }
    }
}
