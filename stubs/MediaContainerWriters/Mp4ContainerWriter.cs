// Stands in for the streaming engine's MP4 container writer (not to be had): writes the frames in the plain
// container described in FrameContainerFile, tagged "MP4 ".
using System;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.MediaStreaming;

namespace AcsCore.Export
{
    public class Mp4ContainerWriter : IMediaContainerWriter
    {
        public Task WriteContainerAsync(
            string filePath, Func<IWriteFilter<MediaFrame>, CancellationToken, Task> downloadAction, CancellationToken ct)
        {
            return FrameContainerFile.WriteAsync(filePath, "MP4 ", null, downloadAction, ct);
        }
    }
}
