/*
 * Wraps a StreamReader opened on a path at construction, exposing only line reads and the
 * end-of-stream check. Dispose closes the underlying reader, so callers must dispose the wrapper.
 */
namespace Setup.SendTelemetry.Wrappers;

using System.IO;

internal class StreamReaderWrapper : IStreamReaderWrapper
{
    private readonly StreamReader streamReader;

    public StreamReaderWrapper(string filePath)
    {
        this.streamReader = new StreamReader(filePath);
    }

    public bool EndOfStream => this.streamReader.EndOfStream;

    public string ReadLine() => this.streamReader.ReadLine();

    public void Dispose()
    {
        this.streamReader.Dispose();
    }
}
