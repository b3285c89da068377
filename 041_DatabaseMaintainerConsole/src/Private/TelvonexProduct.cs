/*
 * Abstract base that implements ITelvonexProduct and supplies the shared application data root
 * that concrete products build their paths on.
 */
using System.IO;

namespace DatabaseMaintainerConsole.Private;

using System;
using DatabaseMaintenance;

internal abstract class TelvonexProduct : ITelvonexProduct
{
    /// <summary>
    /// Recomputed on every access from the machine-wide common application data folder. It is
    /// protected internal, so subclasses and code in this assembly can read it.
    /// </summary>
    protected internal static string TelvonexApplicationDataDirectory =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Example Vendor");

    public abstract string DatabaseMaintainerDirectory { get; }

    public abstract string TelvonexService { get; }

    public abstract string DataDirectory { get; }

    public abstract string ServerDataDirectory { get; }

    public abstract MaintenanceCaller MaintenanceCaller { get; }
}
