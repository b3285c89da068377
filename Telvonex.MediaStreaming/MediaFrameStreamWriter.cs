using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Writes each media frame to a data stream as its byte record (<see cref="MediaFrameByteFormat"/>).
    /// </summary>
    public class MediaFrameStreamWriter : IMediaFrameWriteFilter
    {
        private readonly MediaFrameByteFormat byteFormat = new MediaFrameByteFormat();

        public IWriteFilter<DataSpan> Output { get; set; }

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
            Output.Write(new DataSpan(byteFormat.GetBytes(mediaItem)));
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaFrameStreamWriter), GetHashCode(), Output.GetFilterInfo());
        }
    }
}
