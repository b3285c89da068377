/*
 * Carries one session id string, with no other data or behavior.
 */
namespace Lannetor.Component.BFF.Aam.Announcements.Models
{
    public class AnnouncementSessionModel
    {
        public string SessionId { get; set; }
    }
}
