namespace Lannetor.Component;

/// <summary>
/// IsEmpty on text and sequences, as the component's code calls it (null counts as empty), and
/// Contains with a predicate (any element matches).
/// </summary>
public static class EmptinessExtensions
{
    public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Any(predicate);

    public static bool IsEmpty(this string? text) => string.IsNullOrEmpty(text);

    public static bool IsEmpty<T>(this IEnumerable<T>? source) => source is null || !source.Any();
}
