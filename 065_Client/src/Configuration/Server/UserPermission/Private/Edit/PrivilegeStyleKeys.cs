/*
 * Holds, as a static property, the resource key name of the privilege tree-view item style.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    public static class PrivilegeStyleKeys
    {
        public static string TreeViewItemStyle
        {
            get
            {
                return "UserPrivilegeTreeViewItemStyle";
            }
        }
    }
}
