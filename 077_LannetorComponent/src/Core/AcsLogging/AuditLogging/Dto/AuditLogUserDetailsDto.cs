/*
 * Audit entry that attaches details of the identity running this process, read when the entry is
 * built.
 */
namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Dto
{
    public class AuditLogUserDetailsDto : BaseAuditLogDto
    {
        public UserDetailsDto UserDetails { get; set; } = new UserDetailsDto();
    }
}
