/*
 * Holds the encoded frames for one camera and sequence id, plus raw media-type bytes. Convert.To
 * builds it and ScrubbingFrameDecoder decodes it.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace Client.Recording.Scrubbing.Private
{
    public class ScrubbingMediaFrame
    {
        public ScrubbingMediaFrame(int cameraId, int sequenceId, IList<MediaFrame> mediaFrames,
            IReadOnlyList<byte> mediaTypeData)
        {
            this.CameraId = cameraId;
            this.SequenceId = sequenceId;
            this.MediaFrames = mediaFrames;
            this.MediaTypeData = mediaTypeData;
        }

        public int CameraId { get; set; }

        public int SequenceId { get; set; }

        public IList<MediaFrame> MediaFrames { get; set; }

        public IReadOnlyList<byte> MediaTypeData { get; set; }
    }
}
