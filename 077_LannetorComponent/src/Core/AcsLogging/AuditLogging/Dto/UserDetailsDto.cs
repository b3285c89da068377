using System.Security.Principal;

namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Dto
{
    public class UserDetailsDto
    {
        /// <summary>
        /// Get-only values are read once, per instance, from the identity running this process
        /// (off Windows: the user name, and no SID).
        /// </summary>
        public string UserName { get; } = OperatingSystem.IsWindows() ? WindowsIdentity.GetCurrent().Name : Environment.UserName;

        public string UserSid { get; } = OperatingSystem.IsWindows() ? WindowsIdentity.GetCurrent().User!.Value : string.Empty;

        public string ComputerName { get; } = Environment.MachineName;
    }
}
