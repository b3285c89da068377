namespace Telvonex.Vehicle.Data;

internal static class EnumerableExtensions
{
    /// <summary>
    /// True when any element matches the predicate.
    /// </summary>
    public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Any(predicate);

    /// <summary>
    /// True when the sequence is null or has no element.
    /// </summary>
    public static bool IsEmpty<T>(this IEnumerable<T>? source) => source is null || !source.Any();
}
