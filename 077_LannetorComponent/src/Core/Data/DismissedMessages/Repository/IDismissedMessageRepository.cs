/*
 * Stores dismissed messages and reads them back per user Guid; both calls are cancellable.
 */
using Lannetor.Component.Core.Data.DismissedMessages.Entities;

namespace Lannetor.Component.Core.Data.DismissedMessages.Repository;

public interface IDismissedMessageRepository
{
    Task<List<DismissedMessage>> GetMessagesByUserId(Guid userId, CancellationToken ct); 
    
    Task AddDismissedMessageAsync(DismissedMessage dismissedMessage, CancellationToken ct);
}
