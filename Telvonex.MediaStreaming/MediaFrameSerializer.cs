using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Turns each media frame into its byte record (<see cref="MediaFrameByteFormat"/>) and passes the bytes on.
    /// </summary>
    public class MediaFrameSerializer : IMediaFrameWriteFilter
    {
        private readonly MediaFrameByteFormat byteFormat = new MediaFrameByteFormat();

        public IWriteFilter<byte[]> Output { get; set; }

        public void Start()
        {
            Asserter.Requires(Output != null, "Missing output filter.");
            Output.Start();
        }

        public void Stop()
        {
            Output.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            Output.Write(byteFormat.GetBytes(mediaItem));
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaFrameSerializer), GetHashCode(), Output.GetFilterInfo());
        }
    }
}
