/*
 * Steps through an index reader and returns media file offsets of the audio and video frames the
 * caller asked for, skipping all other formats. The two request flags start true. They filter
 * forward steps, backward steps and the formats handed to Seek. Seek positions the underlying
 * reader, and the stepping methods then read on or back from wherever it stands.
 */
using System;
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaFileFormat.Index
{
    internal class IndexNavigator
    {
        private readonly IIndexFormatReader indexFormatReader;

        public IndexNavigator(IIndexFormatReader indexFormatReader)
        {
            this.indexFormatReader = indexFormatReader;
            IsVideoRequested = true;
            IsAudioRequested = true;
        }

        public bool IsVideoRequested { get; set; }
        public bool IsAudioRequested { get; set; }

        /// <summary>
        /// Returns the first video frame when video is requested, or the first audio frame when
        /// audio is requested, reading past every other header. The audio test is the loop
        /// condition, so an audio frame ends the loop and its Index is returned.
        /// </summary>
        public long GetNextFrameIndex()
        {
            IndexFrameHeader header;
            do
            {
                header = this.indexFormatReader.Read();
                if (IsVideoRequested && header.MajorFormat == MajorFormat.Video)
                {
                    return header.Index;
                }
            }
            while (!IsAudioRequested || header.MajorFormat != MajorFormat.Audio);

            return header.Index;
        }

        /// <summary>
        /// Steps back to the requested video or audio frame before the one last read; null when the index has none
        /// before it in its section.
        /// </summary>
        public long? GetPreviousFrameIndex()
        {
            IndexFrameHeader header;
            do
            {
                header = this.indexFormatReader.ReadPrevious();
                if (header == null)
                {
                    return null;
                }
            }
            while (!(IsVideoRequested && header.MajorFormat == MajorFormat.Video) && !(IsAudioRequested && header.MajorFormat == MajorFormat.Audio));

            return header.Index;
        }

        /// <summary>
        /// Does not move the reader; the value comes from the reader's MediaTypeIndexHeader.
        /// </summary>
        public long GetMediaTypeFrameIndex()
        {
            return indexFormatReader.MediaTypeIndexHeader.Index;
        }

        internal bool Seek(DateTime time, StartPosition startPosition)
        {
            // With neither format requested, the array passed to the reader is empty.
            var formatsToInclude = new List<MajorFormat>();
            if (IsAudioRequested)
            {
                formatsToInclude.Add(MajorFormat.Audio);
            }

            if (IsVideoRequested)
            {
                formatsToInclude.Add(MajorFormat.Video);
            }

            return indexFormatReader.Seek(time, startPosition, formatsToInclude.ToArray());
        }
    }
}
