using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Passes media frames on and makes sure the stream ends with an end-of-stream frame: one that came through
    /// Write is passed on as is, otherwise Stop writes one before stopping the output.
    /// </summary>
    public class EndOfStreamFrameWriter : IMediaFrameWriteFilter
    {
        private bool isEndOfStreamFrameWritten;

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            Asserter.Requires(Output != null, "Missing output filter.");
            isEndOfStreamFrameWritten = false;
            Output.Start();
        }

        public void Stop()
        {
            if (!isEndOfStreamFrameWritten)
            {
                Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream));
            }

            Output.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem.MajorFormat == MajorFormat.EndOfStream)
            {
                isEndOfStreamFrameWritten = true;
            }

            Output.Write(mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(EndOfStreamFrameWriter), GetHashCode(), Output.GetFilterInfo());
        }
    }
}
