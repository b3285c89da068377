/*
 * Alarm entry: a required message, plus a plugin id and a UTC time, both filled in when the object
 * is created.
 */
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Dto
{
    public class AlarmLogDto
    {
        [MaxLength(1023)]
        public required string Message { get; set; }
        public string PluginId { get; set; } = "telvonex_lannetor";
        /// <summary>
        /// The time is taken at construction, to seven fractional digits, and the string carries no
        /// zone marker.
        /// </summary>
        public string OccurrenceTime { get; set; } = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
    }
}
