using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Lannetor.Component.Core.DismissedMessages.Dto;

namespace Lannetor.Component.Core.Data.DismissedMessages.Entities;

/// <summary>
/// Model for dismissed messages.
/// </summary>
[Table("dismissed_messages")]
public class DismissedMessage
{
    /// <summary>
    /// Gets or sets ID
    /// </summary>
    [Key]
    [Column("id")]
    public int Id { get; init; }

    /// <summary>
    /// Gets or sets message id.
    /// </summary>
    [Column("message_id")]
    [MaxLength(100)]
    [RegularExpression("^[a-zA-Z]+_\\d+$")]
    public required string MessageId { get; init; }
    
    /// <summary>
    /// Gets or sets user id.
    /// </summary>
    [Column("user_id")]
    public required Guid UserId { get; init; }
    
    /// <summary>
    /// Gets or sets dismissed.
    /// </summary>
    [Column("dismissed")]
    public bool Dismissed { get; set; }
    
    /// <summary>
    /// Gets or sets dismissed at.
    /// </summary>
    [Column("dismissed_at")]
    public DateTime? DismissedAt { get; set; }

    /// <summary>
    /// Conversion method to <see cref="DismissedMessageDto"/>.
    /// </summary>
    /// <param name="settings">Params to convert.</param>
    public static implicit operator DismissedMessageDto(DismissedMessage? settings)
    {
        // The null-forgiving operator means a null entity throws NullReferenceException here
        // rather than returning a null DTO.
        return new DismissedMessageDto()
        {
            MessageId = settings!.MessageId,
            UserId = settings.UserId,
            Dismissed = settings.Dismissed,
            DismissedAt = settings.DismissedAt
        };
    }
}
