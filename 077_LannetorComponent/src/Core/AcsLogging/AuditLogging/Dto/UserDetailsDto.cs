using System.Security.Principal;

namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Dto
{
    public class UserDetailsDto
    {
        /// <summary>
        /// Get-only values are read once, per instance, from the identity running this process.
        /// </summary>
        public string UserName { get; } = WindowsIdentity.GetCurrent().Name;

        public string UserSid { get; } = WindowsIdentity.GetCurrent().User!.Value;

        public string ComputerName { get; } = Environment.MachineName;
    }
}
