/*
 * Reads and inserts dismissed-message rows through one database context, allowing one operation at
 * a time across all instances. Any failure is wrapped in DismissedMessageDatabaseException, with
 * the original as the inner exception.
 */
using Lannetor.Component.Core.Data.DismissedMessages.Entities;
using Lannetor.Component.Core.Data.DismissedMessages.Exceptions;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Data.DismissedMessages.Repository;

/// <inheritdoc cref="IDismissedMessageRepository"/>
public class DismissedMessageRepository: IDismissedMessageRepository
{
    private readonly ComponentDatabaseContext _context;
    
    /// <summary>
    /// Static with a count of one, so it serialises calls from every repository instance in the
    /// process, not just those sharing this context.
    /// </summary>
    private static readonly SemaphoreSlim DbAccessSemaphore = new(1, 1);

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="context">The Component context instance.</param>
    public DismissedMessageRepository(ComponentDatabaseContext context)
    {
        _context = context;
    }

    /// <inheritdoc cref="IDismissedMessageRepository.GetMessagesByUserId"/>
    public async Task<List<DismissedMessage>> GetMessagesByUserId(Guid userId, CancellationToken ct)
    {
        // Records whether the wait succeeded. WaitAsync can throw on cancellation before
        // acquiring, and a release then would lift the count above its maximum of one and throw.
        var acquired = false;
        try
        {
            await DbAccessSemaphore.WaitAsync(ct);
            acquired = true;
            // The entities are not tracked, so changes made to them are not saved by a later
            // SaveChangesAsync.
            return await _context.DismissedMessage
                .AsNoTracking()
                .Where(message => message.UserId.Equals(userId))
                .ToListAsync(ct);
        }
        catch (Exception exception)
        {
            // Cancellation is wrapped here too, so callers see this exception rather than
            // OperationCanceledException.
            throw new DismissedMessageDatabaseException("Error occurred while fetching dismissed messages by userId.", exception);
        }
        finally
        {
            if (acquired)
            {
                DbAccessSemaphore.Release();
            }
        }
    }
    
    /// <inheritdoc cref="IDismissedMessageRepository.AddDismissedMessageAsync"/>
    public async Task AddDismissedMessageAsync(DismissedMessage dismissedMessage, CancellationToken ct)
    {
        var acquired = false;
        try
        {
            await DbAccessSemaphore.WaitAsync(ct);
            acquired = true;
            await _context.DismissedMessage.AddAsync(dismissedMessage, ct);
            // Saves every pending change in the context, not only the added row.
            await _context.SaveChangesAsync(ct);
        }
        catch (Exception exception)
        {
            throw new DismissedMessageDatabaseException("Error occurred while adding a dismissed message.", exception);
        }
        finally
        {
            if (acquired)
            {
                DbAccessSemaphore.Release();
            }
        }
    }
}
