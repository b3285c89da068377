/*
 * Disposable handle exposing the path of a temporarily extracted file.
 */
using System;

namespace DbConsole
{
    internal interface ITemporarilyExtractedFile : IDisposable
    {
        string FilePath { get; }
    }
}
