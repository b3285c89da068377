/*
 * Builds an index file as a chain of sections, each a section header followed by appended frame
 * headers. Calls must run StartSection, then any number of AddFrame calls, then CloseSection;
 * State enforces this order with InvalidOperationException. New data is appended at the stream
 * end. Headers already written are patched in place: a section header when its start time is known
 * and again on close, and the previous section's header to link to the next one. Each patch seeks
 * back so that appending continues where it left off.
 */
namespace AcsCore.MediaFileFormat
{
    using System;
    using System.IO;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;

    public class IndexFormatWriter : FormatWriter, IIndexFormatWriter
    {
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Both flags are reset by every StartSection, so their rules apply to each section
        /// separately.
        /// </summary>
        private State state;
        private bool isMediaTypeReceived;
        private bool isSectionStartTimeReceived;

        /// <summary>
        /// The open section and its offset are kept so its header can be rewritten in place, and
        /// the last closed section is kept so the next one can be linked from it.
        /// </summary>
        private IndexSectionHeader currentSection;
        private long currentSectionOffset;

        private IndexSectionHeader lastSection;
        private long lastSectionOffset;

        public IndexFormatWriter(BinaryWriter writer)
            : base(writer)
        {
            this.log.Debug("Constructing");

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            if (!writer.BaseStream.CanSeek)
                throw new ArgumentException("Output stream must be seekable.", nameof(writer));

            this.state = State.WaitingForSection;
            // The marker here means no section has been closed yet, which tells StartSection to
            // write the version and file header first.
            this.lastSectionOffset = IndexFileFormatHandler.NoMoreSectionOffset;
        }

        public void StartSection()
        {
            this.log.Debug("Start section");

            if (this.state != State.WaitingForSection)
                throw new InvalidOperationException("Cannot start new section when state is " + state);

            long offset;
            try
            {
                // Every section begins at the current end of the stream, and the returned position
                // is the base for the offsets computed below.
                offset = this.Writer.BaseStream.Seek(0, SeekOrigin.End);
            }
            catch (IOException ex)
            {
                throw new WriteMediaException("Could not start index section.", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessMediaException("Could not start index section.", ex);
            }

            // Last section offset initialized to -1, indicating that this section is not added after a preceding section.
            if (this.lastSectionOffset == IndexFileFormatHandler.NoMoreSectionOffset)
            {
                // This if statement will only be true when the first section has been added
                // Has not been added a section before this section (no preceding section)
                // Insert file format version and index header
                try
                {
                    this.Writer.Write(IndexFileFormatHandler.CurrentVersion);
                }
                catch (IOException ex)
                {
                    throw new WriteMediaException("Could not start index section.", ex);
                }

                // For an empty stream the layout is version at 0, file header at 4 and section
                // header at 12: offset becomes 4, FirstSectionOffset is 4 + 8 = 12, and offset
                // then becomes 12.
                offset += sizeof(uint);
                var indexFileHeader = new IndexFileHeader { FirstSectionOffset = offset + IndexFileHeader.Size };
                indexFileHeader.Write(this.Writer);
                offset += IndexFileHeader.Size;
            }
            else // will be hit when the second section and X number of sections are added
            {
                // lastSection is always assigned together with lastSectionOffset in CloseSection,
                // so it is set here. Its header is rewritten in place with the new link, and the
                // stream then seeks back to the end, where this section starts.
                this.lastSection.NextSectionOffset = offset;

                try
                {
                    this.Writer.BaseStream.Seek(this.lastSectionOffset, SeekOrigin.Begin);
                    this.lastSection.Write(this.Writer);
                    offset = this.Writer.BaseStream.Seek(this.lastSection.NextSectionOffset, SeekOrigin.Begin);
                }
                catch (IOException ex)
                {
                    throw new WriteMediaException("Could not start index section.", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new UnauthorizedAccessMediaException("Could not start index section.", ex);
                }
            }

            this.currentSectionOffset = offset;
            this.currentSection = new IndexSectionHeader();
            // The header is written dirty, with no link and with its frames starting right after
            // it, and it stays dirty in the file until CloseSection rewrites it.
            this.currentSection.IsDirty = true;
            this.currentSection.FrameHeadersOffset = this.currentSectionOffset + IndexSectionHeader.Size;
            this.currentSection.NextSectionOffset = IndexFileFormatHandler.NoMoreSectionOffset;
            this.currentSection.Write(this.Writer);

            this.state = State.WritingToSection;
            this.isSectionStartTimeReceived = false;
            this.isMediaTypeReceived = false;
        }

        public void AddFrame(IndexFrameHeader frame)
        {
            this.AddFrameChecks(frame);

            // The flag is set only after AddFrameChecks has accepted this frame, so any later
            // MediaType frame in the same section is rejected there.
            if (frame.MajorFormat == MajorFormat.MediaType)
                this.isMediaTypeReceived = true;

            // Several major formats are allowed to set the section start timestamp, but those t
            // imestamps aren't monotonically increasing, so continue waiting until it equals the
            // frame major format.
            if (this.isSectionStartTimeReceived == false &&
                (frame.MajorFormat == MajorFormat.Video || frame.MajorFormat == MajorFormat.Audio))
            {
                // Only the first video or audio frame sets StartTime. The header is rewritten at
                // once and the position restored, so the frame below is still appended after the
                // previous one.
                this.currentSection.StartTime = frame.Time;

                try
                {
                    var originalOffset = this.Writer.BaseStream.Position;
                    this.Writer.BaseStream.Seek(this.currentSectionOffset, SeekOrigin.Begin);
                    this.currentSection.Write(this.Writer);
                    this.Writer.BaseStream.Seek(originalOffset, SeekOrigin.Begin);
                }
                catch (IOException ex)
                {
                    throw new WriteMediaException("Could not add frame header to index format.", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new UnauthorizedAccessMediaException("Could not add frame header to index format.", ex);
                }

                this.isSectionStartTimeReceived = true;
            }

            frame.Write(this.Writer);
            // StopTime is held only in memory here and reaches the file at the next header
            // rewrite, at the latest in CloseSection. Every frame type moves it, MediaType
            // included.
            this.currentSection.StopTime = frame.Time;
        }

        public void CloseSection()
        {
            this.log.Debug("Close section");
            
            if (this.state != State.WritingToSection)
                throw new InvalidOperationException("Cannot close section when state is " + state);

            // Rewrite header to make section not dirty
            this.currentSection.IsDirty = false;

            try
            {
                this.Writer.BaseStream.Seek(this.currentSectionOffset, SeekOrigin.Begin);
                this.currentSection.Write(this.Writer);
                this.Writer.BaseStream.Seek(0, SeekOrigin.End);
            }
            catch (IOException ex)
            {
                throw new WriteMediaException("Could not close index section.", ex);
            }
            catch (ObjectDisposedException ex)
            {
                throw new GeneralMediaException("Could not close index section.", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new UnauthorizedAccessMediaException("Could not close index section.", ex);
            }

            this.lastSectionOffset = this.currentSectionOffset;
            this.lastSection = this.currentSection;
            this.state = State.WaitingForSection;
        }

        /// <summary>
        /// Enforces for each section that the first frame is MediaType and that no second MediaType
        /// follows. For example, MediaType, Video, Audio passes, while starting with Video or
        /// repeating MediaType throws GeneralMediaException.
        /// </summary>
        private void AddFrameChecks(IndexFrameHeader frame)
        {
            if (this.state != State.WritingToSection)
                throw new InvalidOperationException("Cannot write frame when state is " + state);

            if (this.isMediaTypeReceived)
            {
                if (frame.MajorFormat == MajorFormat.MediaType)
                    throw new GeneralMediaException("MediaType can only be added once.");
            }
            else
            {
                if (frame.MajorFormat != MajorFormat.MediaType)
                {
                    throw new GeneralMediaException("MajorFormat of first frame in section must be MediaType. " +
                                                    $"Found {frame.MajorFormat}");
                }
            }
        }

        private enum State
        {
            WaitingForSection,
            WritingToSection
        }
    }
}
