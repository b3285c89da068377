/*
 * Audit entry that adds a required user token to the base message, plugin id and time.
 */
namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Dto
{
    public class AuditLogTokenDto : BaseAuditLogDto
    {
        public required string UserToken { get; set; }
    }
}
