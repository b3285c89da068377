/*
 * Event entry with the same fields as the alarm entry, except that the message is init-only.
 */
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.AcsLogging.Events.Dtos
{
    public class EventLogDto
    {
        [MaxLength(1023)]
        public required string Message { get; init; }
        public string PluginId { get; set; } = "telvonex_lannetor";
        /// <summary>
        /// Each instance records the time it was built, not when it is used later.
        /// </summary>
        public string OccurrenceTime { get; set; } = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
    }
}
