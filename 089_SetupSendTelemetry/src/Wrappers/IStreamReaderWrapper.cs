namespace Setup.SendTelemetry.Wrappers;

using System;

/// <summary>
/// A text file read line by line.
/// </summary>
internal interface IStreamReaderWrapper : IDisposable
{
    bool EndOfStream { get; }

    string ReadLine();
}
