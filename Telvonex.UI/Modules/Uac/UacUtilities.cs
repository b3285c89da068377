using System.Security.Principal;

namespace Telvonex.UI.Modules.Uac
{
    public static class UacUtilities
    {
        /// <summary>
        /// True when the process runs elevated, as a member of the Administrators group.
        /// </summary>
        public static bool HasAdminPrivileges()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
