/*
 * Records and reads a user's dismissed messages through a repository, handing callers DTOs instead
 * of stored entities. Reading converts each stored row to a DTO, while adding builds a new entity
 * marked dismissed and timestamped in UTC. Both methods log failures at debug level, then rethrow
 * them wrapped in DismissedMessageException, with the original kept as the inner exception.
 */
using Lannetor.Component.Core.Data.DismissedMessages.Entities;
using Lannetor.Component.Core.Data.DismissedMessages.Repository;
using Lannetor.Component.Core.DismissedMessages.Dto;
using Lannetor.Component.Core.DismissedMessages.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.DismissedMessages.Services
{
    public class DismissedMessageService : IDismissedMessageService
    {
        private readonly IDismissedMessageRepository _dismissedMessageRepository;
        private readonly ILogger<DismissedMessageService> _logger;

        public DismissedMessageService(IDismissedMessageRepository dismissedMessageRepository, ILogger<DismissedMessageService> logger)
        {
            _dismissedMessageRepository = dismissedMessageRepository;
            _logger = logger;
        }

        public async Task<List<DismissedMessageDto>> GetMessagesByUserId(Guid userId, CancellationToken ct)
        {
            try
            {
                var rows = await _dismissedMessageRepository.GetMessagesByUserId(userId, ct);
                // Each entity row becomes a DTO through an explicit conversion, and Select keeps
                // the repository's row order in the returned list.
                return rows.Select((DismissedMessage dismissedMessage) => (DismissedMessageDto)dismissedMessage).ToList();
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Error retrieving all dismissed messages by user ID {UserId}", (object?)userId);
                // Every failure, including cancellation through ct, reaches callers as
                // DismissedMessageException, so callers must inspect the inner exception to tell
                // causes apart.
                throw new DismissedMessageException($"Error retrieving all dismissed messages by user ID {userId}", ex);
            }
        }

        public async Task AddDismissedMessageAsync(string messageId, Guid userId, CancellationToken ct)
        {
            try
            {
                // Dismissed is always set to true here, and DismissedAt uses DateTime.UtcNow, so
                // stored timestamps are UTC rather than local time.
                DismissedMessage newDismissedMessage = new DismissedMessage
                {
                    UserId = userId,
                    MessageId = messageId,
                    Dismissed = true,
                    DismissedAt = DateTime.UtcNow
                };
                await _dismissedMessageRepository.AddDismissedMessageAsync(newDismissedMessage, ct);
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Error adding dismissed message {MessageId} for user {UserId}", (object?)messageId, (object?)userId);
                throw new DismissedMessageException($"Error adding dismissed message {messageId} for user {userId}", ex);
            }
        }
    }
}
