/*
 * Announcement-specific error that wraps an inner exception and derives from BffException.
 */
using Lannetor.Component.BFF.Shared.Exceptions;

namespace Lannetor.Component.BFF.Aam.Announcements.Exceptions;

public class AnnouncementException : BffException
{
    public AnnouncementException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
