/*
 * Node subtype with no added members; its type alone makes DoNodeAction raise WarningNodeSelected.
 */
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    public class WarningGroup : Node
    {
        public WarningGroup() 
        { 
            
        }
    }
}
