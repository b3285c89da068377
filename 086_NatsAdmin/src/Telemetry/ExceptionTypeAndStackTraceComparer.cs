/*
 * Compares exceptions only by runtime type and stack trace text, for the exception itself and
 * every nested inner exception, visited pairwise in the same depth-first order; messages and data
 * are ignored. GetHashCode folds the same type and stack trace sequence, so equal exceptions
 * always hash equally, which lets the comparer group duplicate failures in hashed collections.
 */
namespace NatsAdmin.Telemetry;

internal class ExceptionTypeAndStackTraceComparer : IEqualityComparer<Exception>
{
    public bool Equals(Exception? x, Exception? y)
    {
        // Return early on null or different.
        if (x == null || y == null)
        {
            // Two nulls are equal; exactly one null is unequal.
            return (x == null && y == null);
        }

        // A quick reject on the roots; the root is checked again as the first flattened element.
        if (TypesOrStackTraceDiffer(x, y))
        {
            return false;
        }

        var xFlatExceptions = GetFlatExceptions(x).GetEnumerator();
        var yFlatExceptions = GetFlatExceptions(y).GetEnumerator();

        using (xFlatExceptions)
        using (yFlatExceptions)
        {
            bool xHasNext = xFlatExceptions.MoveNext();
            bool yHasNext = yFlatExceptions.MoveNext();
            while (xHasNext && yHasNext)
            {
                if (TypesOrStackTraceDiffer(xFlatExceptions.Current, yFlatExceptions.Current))
                {
                    return false;
                }

                xHasNext = xFlatExceptions.MoveNext();
                yHasNext = yFlatExceptions.MoveNext();
            }

            // Both exceptions contain the same exceptions.
            return (xHasNext == yHasNext);
        }
    }

    public int GetHashCode(Exception obj)
    {
        var hashCode = new HashCode();
        hashCode.Add(obj.GetType());
        // The root is added here and again as the first flattened element; since every call does
        // the same, equal exceptions still get equal hashes.
        hashCode.Add(obj.StackTrace);

        foreach (var flatException in GetFlatExceptions(obj))
        {
            hashCode.Add(flatException.GetType());
            hashCode.Add(flatException.StackTrace);
        }

        return hashCode.ToHashCode();
    }

    private static bool TypesOrStackTraceDiffer(Exception x, Exception y)
    {
        // StackTrace is null for an exception that was never thrown, so two unthrown exceptions of
        // the same type compare equal.
        return (x.GetType() != y.GetType() || x.StackTrace != y.StackTrace);
    }

    private static IEnumerable<Exception> GetFlatExceptions(Exception exception)
    {
        // Simulate recursion without memory allocation on stack.
        Stack<Exception> exceptionStack = new Stack<Exception>();

        // Initialize the stack with the first exception.
        exceptionStack.Push(exception);

        while (exceptionStack.Count > 0)
        {
            var currentException = exceptionStack.Pop();

            // Lazy: an enumeration that stops early, as Equals does on a mismatch, never walks the
            // rest of the tree.
            yield return currentException;

            // Add all inner exceptions to the stack.
            if (currentException is AggregateException aggregateException)
            {
                // Pushed in order and popped in reverse, so an aggregate holding [A, B] yields the
                // aggregate, then B and its inners, then A. InnerException is not followed for
                // aggregates.
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    exceptionStack.Push(innerException);
                }
            }
            else if (currentException.InnerException is not null)
            {
                exceptionStack.Push(currentException.InnerException);
            }
        }
    }
}
