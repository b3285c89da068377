namespace CollectorService.Common;

/// <summary> Creates wrapper for DateTime static calls to improve testability by replacing the static call with an instance that can be mocked and inject to dependents. </summary>
public interface IDateTimeWrapper
{
    /// <summary> Gets the local time (non-UTC).</summary>
    DateTime NowLocal();
}
