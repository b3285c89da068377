/*
 * Marks a header row in the view privilege tree; only IsHeader differs from the base defaults.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Privilege
{
    public class ViewPrivilegeHeaderViewModel : ViewPrivilegeViewModelBase
    {
        public override bool IsHeader => true;
    }
}
