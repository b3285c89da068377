namespace NatsAdmin.Common;

/// <summary>
/// Reads text files; the tail is read backwards from the end in blocks, so large logs are not read whole.
/// </summary>
public class FileReader : IFileReader
{
    private const int BlockSize = 4096;

    public async Task<IList<string>> ReadAllLinesAsync(string filePath, CancellationToken ct)
    {
        return await File.ReadAllLinesAsync(filePath, ct);
    }

    public Task<IList<string>> ReadTailAsync(string filePath, int lineCount, CancellationToken ct)
    {
        return ReadTailAsync(filePath, _ => true, lineCount, ct);
    }

    public async Task<IList<string>> ReadTailAsync(string filePath, Func<string, bool> linePredicate, int lineCount, CancellationToken ct)
    {
        await using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, BlockSize, useAsync: true);
        var bytes = new List<byte>();
        var position = stream.Length;
        var newLines = 0;
        var buffer = new byte[BlockSize];
        // Reads blocks from the end until one line more than asked for is held (its start is then known).
        while (position > 0 && newLines <= lineCount)
        {
            var size = (int)Math.Min(BlockSize, position);
            position -= size;
            stream.Seek(position, SeekOrigin.Begin);
            await stream.ReadExactlyAsync(buffer.AsMemory(0, size), ct);
            bytes.InsertRange(0, buffer.Take(size));
            newLines += buffer.Take(size).Count(b => b == (byte)'\n');
        }

        var lines = System.Text.Encoding.UTF8.GetString(bytes.ToArray()).Replace("\r", string.Empty).Split('\n').ToList();
        if (lines.Count > 0 && lines[^1].Length == 0)
        {
            lines.RemoveAt(lines.Count - 1);
        }

        return lines.Skip(Math.Max(0, lines.Count - lineCount)).Where(linePredicate).ToList();
    }
}
