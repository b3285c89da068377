/*
 * Data shape describing whether one user dismissed one message, and when.
 */
namespace Lannetor.Component.Core.DismissedMessages.Dto;

public class DismissedMessageDto
{
    public Guid UserId { get; set; }

    public string MessageId { get; set; } = string.Empty;

    public bool Dismissed { get; set; }

    public DateTime? DismissedAt { get; set; }
}
