/*
 * Converts scrubbing DTOs from the client API into ScrubbingMediaFrame objects holding streaming
 * MediaFrames. A null DTO, at either level, becomes null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Video.Scrubbing;

namespace Client.Recording.Scrubbing.Private
{
    public static class Convert
    {
        public static ScrubbingMediaFrame To(ScrubbingMediaFrameDto scrubbingMediaFrameDto)
        {
            if (scrubbingMediaFrameDto == null)
            {
                return null;
            }

            // Each frame DTO goes through the private overload, so a null entry becomes a null
            // element in the list. A null MediaFrames collection makes the query throw
            // ArgumentNullException. ToList materializes the frames at once instead of leaving a
            // lazy query.
            IEnumerable<Telvonex.MediaStreaming.MediaFrame> selectList = from mediaFrameDto in scrubbingMediaFrameDto.MediaFrames select To(mediaFrameDto);
            IList<Telvonex.MediaStreaming.MediaFrame> mediaFrames = Enumerable.ToList(selectList);

            return new ScrubbingMediaFrame(scrubbingMediaFrameDto.CameraId, scrubbingMediaFrameDto.SequenceId, mediaFrames, scrubbingMediaFrameDto.MediaTypeData);
        }

        private static Telvonex.MediaStreaming.MediaFrame To(MediaFrameDto mediaFrameDto)
        {
            if (mediaFrameDto == null)
            {
                return null;
            }

            // MajorFormat is cast between the two enum types by numeric value, so both enums must
            // keep matching values.
            return new Telvonex.MediaStreaming.MediaFrame((Telvonex.MediaStreaming.MajorFormat)mediaFrameDto.MajorFormat,
                                                      mediaFrameDto.IsSyncPoint,
                                                      mediaFrameDto.PreRoll,
                                                      mediaFrameDto.DateTime,
                                                      mediaFrameDto.Data);
        }
    }
}
