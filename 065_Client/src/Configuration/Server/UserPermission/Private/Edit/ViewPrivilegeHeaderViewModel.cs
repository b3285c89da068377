/*
 * Marks the header row placed first in the view privilege tree.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    public class ViewPrivilegeHeaderViewModel : ViewPrivilegeViewModelBase
    {
        /// <inheritdoc />
        public override bool IsHeader => true;
    }
}
