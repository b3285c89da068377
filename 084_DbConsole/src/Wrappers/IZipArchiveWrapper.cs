/*
 * Disposable open zip archive exposing its entries as a read-only collection.
 */
using System;
using System.Collections.ObjectModel;

namespace DbConsole.Wrappers
{
    internal interface IZipArchiveWrapper : IDisposable
    {
        ReadOnlyCollection<IZipArchiveEntryWrapper> Entries { get; }
    }
}
