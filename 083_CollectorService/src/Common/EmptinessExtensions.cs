namespace CollectorService;

/// <summary>
/// IsEmpty on sequences, as the service's code calls it (null counts as empty).
/// </summary>
internal static class EmptinessExtensions
{
    public static bool IsEmpty<T>(this IEnumerable<T>? source) => source is null || !source.Any();
}
