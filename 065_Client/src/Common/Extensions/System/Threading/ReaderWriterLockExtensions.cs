namespace Client.Common.Extensions.System.Threading;

/// <summary>
/// Useful extensions for <see cref="ReaderWriterLock"/>
/// </summary>
public static class ReaderWriterLockExtensions
{
    /// <summary>
    /// Invokes <see cref="Action"/> under read lock if required, or just if a write lock is held (already under read lock).
    /// No additional read locks are "AcquireReaderLock"'ed.
    /// </summary>
    public static void Read(this ReaderWriterLock instance, Action operation)
    {
        // A thread holding the writer lock may also read. Skipping the acquire keeps the release
        // in finally paired with this method's own acquire only.
        if (instance.IsReaderLockHeld || instance.IsWriterLockHeld)
        {
            operation();
            return;
        }

        try
        {
            // Timeout.Infinite blocks with no limit until the lock is granted.
            instance.AcquireReaderLock(Timeout.Infinite);
            operation();
        }
        finally
        {
            instance.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// Invokes <see cref="Func{T}"/> under read lock if required, or just if a write lock is held (already under read lock).
    /// No additional read locks are "AcquireReaderLock"'ed.
    /// </summary>
    /// <typeparam name="T">Return type of <paramref name="operation"/></typeparam>
    public static T Read<T>(this ReaderWriterLock instance, Func<T> operation)
    {
        if (instance.IsReaderLockHeld || instance.IsWriterLockHeld)
        {
            return operation();
        }

        try
        {
            instance.AcquireReaderLock(Timeout.Infinite);
            return operation();
        }
        finally
        {
            instance.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// Invokes <see cref="Action"/> under write lock, if a write lock is not already held; otherwise just invokes.
    /// No additional write locks are "AcquireWriterLock"'ed.
    /// </summary>
    public static void Write(this ReaderWriterLock instance, Action operation)
    {
        // The caller must not hold only a reader lock here. AcquireWriterLock would then wait on
        // this thread's own reader lock, and with Timeout.Infinite it never returns.
        if (instance.IsWriterLockHeld)
        {
            operation();
            return;
        }

        try
        {
            instance.AcquireWriterLock(Timeout.Infinite);
            operation();
        }
        finally
        {
            instance.ReleaseWriterLock();
        }
    }

    /// <summary>
    /// Invokes <see cref="Func{T}"/> under write lock, if a write lock is not already held; just invokes otherwise.
    /// No additional write locks are "AcquireWriterLock"'ed.
    /// </summary>
    /// <typeparam name="T">Return type of <paramref name="operation"/></typeparam>
    public static T Write<T>(this ReaderWriterLock instance, Func<T> operation)
    {
        if (instance.IsWriterLockHeld)
        {
            return operation();
        }

        try
        {
            instance.AcquireWriterLock(Timeout.Infinite);
            return operation();
        }
        finally
        {
            instance.ReleaseWriterLock();
        }
    }
}
