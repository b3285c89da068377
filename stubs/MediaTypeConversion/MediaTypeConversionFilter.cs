// Stands in for the streaming engine's MediaTypeConversionFilter, a DirectShow graph that decodes frames from
// one media subtype into another (native decoders, not to be had). No decoder runs here: frames are handed
// on to Output as they come, in their recorded encoding; Start and Stop pass down the chain. Converting to
// the Null subtype (no DirectShow type, as 030's playback asks) hands the media type frame on as the
// stream's own media type frame (Bson), the form the playback's header parser reads.
namespace Telvonex.MediaStreaming
{
    public class MediaTypeConversionFilter : IWriteFilter<MediaFrame>
    {
        public MediaTypeConversionFilter(DirectShowMediaSubtype inputSubtype, DirectShowMediaSubtype outputSubtype)
        {
            InputSubtype = inputSubtype;
            OutputSubtype = outputSubtype;
        }

        public DirectShowMediaSubtype InputSubtype { get; }

        public DirectShowMediaSubtype OutputSubtype { get; }

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            Output.Start();
        }

        public void Write(MediaFrame mediaItem)
        {
            if (OutputSubtype == DirectShowMediaSubtype.Null && mediaItem.MajorFormat == MajorFormat.MediaType)
            {
                mediaItem = new MediaFrame(MajorFormat.Bson, mediaItem.FrameType, mediaItem.PreRoll, mediaItem.StartTime, mediaItem.Data, mediaItem.DigitalSignatureValidity);
            }

            Output.Write(mediaItem);
        }

        public void Stop()
        {
            Output.Stop();
        }
    }
}
