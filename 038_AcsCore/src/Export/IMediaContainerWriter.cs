/*
 * Declares the contract for writing a media container file from frames that a supplied download
 * action pushes into a write filter.
 */
namespace AcsCore.Export
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.MediaStreaming;
    using JetBrains.Annotations;

    public interface IMediaContainerWriter
    {
        Task WriteContainerAsync(
            [NotNull] string filePath,
            [NotNull] Func<IWriteFilter<MediaFrame>, System.Threading.CancellationToken, Task> downloadAction,
            System.Threading.CancellationToken ct);
    }
}
