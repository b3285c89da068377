/*
 * Shared audit fields: a required message, plus a plugin id and time filled in at construction;
 * subclasses add who acted.
 */
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.AcsLogging.AuditLogging.Dto
{
    public class BaseAuditLogDto
    {
        /// <summary>
        /// The length cap only takes effect where DataAnnotations validation is run.
        /// </summary>
        [MaxLength(1023)]
        public required string Message { get; set; }
        public string PluginId { get; set; } = "telvonex_lannetor";
        public string OccurrenceTime { get; set; } = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
    }
}
