/*
 * Node subtype with no members; DoNodeAction recognises the warning node by this type.
 */
namespace Client.Management.DeviceManagement.List.Tags
{
    public class WarningGroup : Node
    {
        public WarningGroup()
        {
        }
    }
}
