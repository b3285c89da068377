using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.Common;

/// <summary>
/// With a predicate, lineCount limits the lines examined, not the lines returned. Asking for 20
/// lines where only 3 of them match returns those 3, not the last 20 matching lines. The result can
/// be empty. ReadAllLinesAsync has no such bound, so its list grows with the file.
/// </summary>
public interface IFileReader
{
    /// <summary>
    /// Reads the entire contents of a file into a list of strings, one entry per line.
    /// </summary>
    /// <param name="filePath">The file to read.</param>
    /// <param name="ct">A cancellation token.</param>
    /// <returns>A list that contains all lines read from the file.</returns>
    Task<IList<string>> ReadAllLinesAsync(string filePath, CancellationToken ct);

    /// <summary>
    /// Reads the last <paramref name="lineCount"/> lines from the file,
    /// without reading the entire file.
    /// </summary>
    /// <param name="filePath">The file to read.</param>
    /// <param name="lineCount">The number of lines to read.</param>
    /// <param name="ct">A cancellation token.</param>
    /// <returns>A list that contains the last requested lines read from the file.</returns>
    Task<IList<string>> ReadTailAsync(string filePath, int lineCount, CancellationToken ct);

    /// <summary>
    /// Reads the last <paramref name="lineCount"/> lines from the file, without
    /// reading the entire file, and returns only lines that satisfies the predicate
    /// <paramref name="linePredicate"/>.
    /// </summary>
    /// <param name="filePath">The file to read.</param>
    /// <param name="linePredicate">A predicate that a line must satisfy to be returned.</param>
    /// <param name="lineCount">The number of lines to read (before the predicate
    /// is applied).</param>
    /// <param name="ct">A cancellation token.</param>
    /// <returns>A list that contains the last requested lines read from the file.</returns>
    Task<IList<string>> ReadTailAsync(string filePath, System.Func<string, bool> linePredicate, int lineCount, CancellationToken ct);
}
