/*
 * Service over dismissed messages: lists a user's DTOs and records a dismissal from a message id
 * and a user Guid.
 */
using Lannetor.Component.Core.DismissedMessages.Dto;

namespace Lannetor.Component.Core.DismissedMessages.Services;

public interface IDismissedMessageService
{
    Task<List<DismissedMessageDto>> GetMessagesByUserId(Guid userId, CancellationToken ct);

    Task AddDismissedMessageAsync(string messageId, Guid userId, CancellationToken ct);
}
